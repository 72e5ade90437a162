/*
 * Draws a per-question bar chart into the single-series chart that the designer builds.
 * MutilAnswerAccuracyChart reads a MutilAswerAccuracyInfo and branches on Type. Type 1 plots each
 * question's accuracy as a fraction on a 0–100% axis and colors each bar by its score band. Type 2
 * plots per-option values on a count axis and colors each bar by its position. After either branch
 * it applies the shared title, grid, tick and font settings, and the two ChartColor overloads are
 * chosen by argument type: double for score bands, int for bar position.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using K12SmartLessonForPad.Data.Dto.Models;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmMutilAnswerAccuracy : BaseCommandForm
    {
        public FrmMutilAnswerAccuracy()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 打开窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MutilAnswerAccuracyForm_Load(object sender, EventArgs e)
        {
            // Maximizing on Load lets the docked panel and chart fill the screen; the borderless
            // style comes from the designer.
            WindowState = FormWindowState.Maximized;
        }

        public void MutilAnswerAccuracyChart(MutilAswerAccuracyInfo mutilAnswerAccuracyInfo)
        {
            string title = string.Empty;
            // The sum of all Accur values picks the Y interval for Type 2 through the bands below;
            // for example, values 30, 25 and 18 sum to 73, which gives an interval of 10.
            double yvale = mutilAnswerAccuracyInfo.questionAccuracy.Sum(p=>p.Accur);
            //设置间隔
            int innerval = 5;
            if (yvale < 50)
            {
                innerval = 5;
            }
            else if (yvale >= 50 && yvale < 100)
            {
                innerval = 10;
            }
            else if (yvale >= 100 && yvale < 150)
            {
                innerval = 15;
            }
            else if (yvale >=150) 
            {
                innerval = 20;
            }


            // Type 1 treats Accur as a fraction, so the axis runs from 0 to 1 and both the axis
            // labels and the point labels use the "0%" format, showing 0.85 as 85%. A Type other
            // than 1 or 2 adds no points and leaves the title empty.
            if (mutilAnswerAccuracyInfo.Type == 1)
            {
                title = string.Format("{0}{1}", mutilAnswerAccuracyInfo.QuestionName, "答题正确率统计");
                chartMutiQuestion.ChartAreas[0].AxisY.Title = "正确率";
                chartMutiQuestion.ChartAreas[0].AxisX.Title = "题号";

                 chartMutiQuestion.ChartAreas[0].AxisY.LabelStyle.Format="0%";

                chartMutiQuestion.ChartAreas[0].AxisY.Maximum = 1;
                chartMutiQuestion.ChartAreas[0].AxisY.Minimum = 0;
                chartMutiQuestion.Series[0].IsValueShownAsLabel = true;
                chartMutiQuestion.Series[0].Font = new Font("Microsoft YaHei UI", 20, System.Drawing.FontStyle.Bold);
                chartMutiQuestion.Series[0].LabelFormat = "0%";
                // Points are appended to Series[0] in the order of questionAccuracy, with the
                // question number as a string category on X.
                foreach (var accuracy in mutilAnswerAccuracyInfo.questionAccuracy)
                {
                    chartMutiQuestion.Series[0].Points.AddXY(accuracy.QNumber.ToString(), accuracy.Accur);
                }
                foreach (var dpoint in chartMutiQuestion.Series[0].Points)
                {
                    // The Y value is scaled back to 0–100 for the band test, so 0.75 becomes 75
                    // and gets the 60-to-80 color.
                    dpoint.Color = ChartColor(dpoint.YValues[0] * 100);
                }
            }
            else if (mutilAnswerAccuracyInfo.Type == 2)
            {
                title = mutilAnswerAccuracyInfo.QuestionName;
                chartMutiQuestion.ChartAreas[0].AxisY.Interval = 1;
                chartMutiQuestion.ChartAreas[0].AxisY.Minimum = 0;
                // The interval comes from the sum-based band computed above, so larger totals give
                // sparser Y labels.
                chartMutiQuestion.ChartAreas[0].AxisY.Interval = innerval;
                chartMutiQuestion.Series[0].IsValueShownAsLabel = true;
                chartMutiQuestion.ChartAreas[0].AxisY.IsStartedFromZero = false;
                chartMutiQuestion.ChartAreas[0].AxisY.Title = "人数";
                chartMutiQuestion.ChartAreas[0].AxisX.Title = "选项";
                chartMutiQuestion.Series[0].Font = new Font("Microsoft YaHei UI", 20, System.Drawing.FontStyle.Regular);

                foreach (var accuracy in mutilAnswerAccuracyInfo.questionAccuracy)
                {
                    chartMutiQuestion.Series[0].Points.AddXY(accuracy.QNumber.ToString(), accuracy.Accur);
                }

                // Colors follow the point index, so the first six bars get distinct colors and any
                // seventh or later bar falls to the default.
                for (int i = 0; i < chartMutiQuestion.Series[0].Points.Count(); i++)
                {
                    chartMutiQuestion.Series[0].Points[i].Color = ChartColor(i);
                }
            }



            //标注
            chartMutiQuestion.Series[0].IsVisibleInLegend = false;
            //图表名称
            chartMutiQuestion.Titles.Add(title);
            // Only the first title in the collection gets the large font.
            chartMutiQuestion.Titles[0].Font = new Font("Microsoft YaHei UI", 40, System.Drawing.FontStyle.Regular);
            // Axes[0] and Axes[1] are the area's X and Y axes. Their major grids are turned off
            // here, so the dash style and gray color set below show only if the grids are enabled
            // again.
            chartMutiQuestion.ChartAreas[0].Axes[0].MajorGrid.Enabled = false;
            chartMutiQuestion.ChartAreas[0].Axes[1].MajorGrid.Enabled = false;
            chartMutiQuestion.ChartAreas[0].Axes[0].MajorGrid.LineDashStyle = ChartDashStyle.Dash;
            chartMutiQuestion.ChartAreas[0].Axes[0].MajorGrid.LineColor = Color.Gray;
            chartMutiQuestion.ChartAreas[0].Axes[0].MajorTickMark.Enabled = false;
            chartMutiQuestion.ChartAreas[0].Axes[1].MajorTickMark.Enabled = false;
            chartMutiQuestion.ChartAreas[0].AxisX.LabelStyle.Font = new Font("Microsoft YaHei UI", 20, System.Drawing.FontStyle.Regular);
            chartMutiQuestion.ChartAreas[0].AxisX.Minimum = 0;
            //图标名称设置字体大小
            chartMutiQuestion.ChartAreas[0].AxisX.TitleFont = new Font("Microsoft YaHei UI", 20, System.Drawing.FontStyle.Regular);
            chartMutiQuestion.ChartAreas[0].AxisY.TitleFont = new Font("Microsoft YaHei UI", 20, System.Drawing.FontStyle.Regular);
            chartMutiQuestion.ChartAreas[0].AxisY.LabelStyle.Font = new Font("Microsoft YaHei UI", 20, System.Drawing.FontStyle.Regular);
            //底部设置虚线
            chartMutiQuestion.ChartAreas[0].Axes[1].MajorGrid.LineDashStyle = ChartDashStyle.Dash;
            chartMutiQuestion.ChartAreas[0].Axes[1].MajorGrid.LineColor = Color.Gray;
        }

        /// <summary>
        /// 图表颜色
        /// </summary>
        /// <param name="chartValue"></param>
        /// <returns></returns>
        private Color ChartColor(double chartValue)
        {
            // The bands work on a 0–100 scale: below 60 gives red, 60 up to 80 the second color,
            // and 90 through 100 the third. Everything else, meaning 80 up to 90 or above 100,
            // gets the last color, so 85 and 105 both return it.
            if (chartValue < 60)
            {
                return Color.Red;
            }
            else if (chartValue < 80 && chartValue >= 60)
            {
                return ColorTranslator.FromHtml("#FF9500");
            }
            else if (chartValue >= 90 && chartValue <= 100)
            {
                return ColorTranslator.FromHtml("#4CD964");
            }
            else
            {
                return ColorTranslator.FromHtml("#5AC8FA");
            }
        }

        private Color ChartColor(int pointNumber)
        {
            Color color;
            // Maps a zero-based bar index to one of six fixed colors; index 6 or higher, or a
            // negative index, returns red.
            switch (pointNumber)
            {
                case 0:
                    color = ColorTranslator.FromHtml("#56E486");
                    break;
                case 1:
                    color = ColorTranslator.FromHtml("#54CEFA");
                    break;
                case 2:
                    color = ColorTranslator.FromHtml("#FFA529");
                    break;
                case 3:
                    color = ColorTranslator.FromHtml("#FF534D");
                    break;
                case 4:
                    color = ColorTranslator.FromHtml("#AD3DB9");
                    break;
                case 5:
                    color = ColorTranslator.FromHtml("#8B6C60");
                    break;
                default:
                    color = Color.Red;
                    break;
            }
            return color;
        }

    }
}
