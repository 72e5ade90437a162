/*
 * Fills the form with a grid of per-question cells under a title bar. The constructor builds a
 * TableLayoutPanel inside panelBody and gives it rowCount rows and columnCount columns of equal
 * weight before any data arrives. MutilAnswerAccuracyTable then puts a title button across row 0
 * and fills the cells from row 1 onward in row-major order, one MutilButtonControl per cell. The
 * grid size comes from count and columnCount, not from the data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.UserControls;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmMutilMoreAnswerAccuracy : BaseCommandForm
    {
        public FrmMutilMoreAnswerAccuracy()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it adds the table to panelBody, which is
            // created there.
            InitTableLayoutPanel();
        }
        private void MutilMoreAnswerAccuracyForm_Load(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Maximized;
        }
        public void MutilAnswerAccuracyTable(MutilAswerAccuracyInfo mutilAswerAccuracyInfo)
        {
            try
            {
                Button buttonTitle = new Button(); ;
                buttonTitle.Dock = DockStyle.Fill;
                buttonTitle.Text = string.Format("{0}{1}", mutilAswerAccuracyInfo.QuestionName, "答题正确率统计");
                //内部边框样式  
                buttonTitle.FlatStyle = FlatStyle.Flat;
                //除去按钮边框  
                buttonTitle.FlatAppearance.BorderSize = 0;
                //设置鼠标位于按钮上且单击按钮左键时按钮的背景色  
                buttonTitle.BackColor = Color.FromArgb(255, 240, 240, 240);
                buttonTitle.Name = "Head";
                buttonTitle.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
                //当鼠标处于指定按钮上空白处时按钮的背景色  
                buttonTitle.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
                buttonTitle.SizeChanged += Button_SizeChanged;
                layoutPanel.Controls.Add(buttonTitle, 0, 0);
                // Spanning all columns keeps the title in one full-width row above the grid.
                layoutPanel.SetColumnSpan(buttonTitle, columnCount);
                int m = 0;
                // With count 100 and columnCount 8, rowCount is 14: 13 rows hold the 100 cells and
                // one more is the title row. This loop therefore fills rows 1 to 13 with 104
                // cells, and any items beyond 104 get no cell.
                for (int i = 1; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        MutilButtonControl mutilButton = new MutilButtonControl();
                        mutilButton.Margin = new Padding(3);
                        mutilButton.Padding = new Padding(0);
                        // Cells past the end of questionAccuracy stay blank with the gray
                        // background. Filled cells receive the question number and the accuracy
                        // scaled to a percentage, so 0.85 is passed as 85.
                        if (m < mutilAswerAccuracyInfo.questionAccuracy.Length)
                        {
                            mutilButton.SetMutilNumber(mutilAswerAccuracyInfo.questionAccuracy[m].QNumber, mutilAswerAccuracyInfo.questionAccuracy[m].Accur * 100);
                            mutilButton.SetMutilAccruracy(mutilAswerAccuracyInfo.questionAccuracy[m].Accur * 100);
                        }
                        else
                        {
                            mutilButton.BackColor = Color.FromArgb(255, 240, 240, 240);
                        }
                        layoutPanel.Controls.Add(mutilButton, j, i);
                        m++;
                    }
                }
            }
            catch (Exception ex)
            {

                // A failure is logged, and whatever was already added stays in the table.
                LoggerManager.LogInstance.Error(ex);
            }
        }

        private void Button_SizeChanged(object sender, EventArgs e)
        {
            var button = sender as Button;
            // The font size is 40 percent of the button height, so a 50-pixel-high title uses size
            // 20.
            button.Font = new System.Drawing.Font("Microsoft YaHei UI", Convert.ToSingle(button.Height*0.4));
            button.FlatAppearance.BorderSize = 0;
        }
        private void InitTableLayoutPanel()
        {
            // Padding is computed from the width at construction, before Load maximizes the form.
            // At the designer width of 616 this gives 12 on each side and 6 at the bottom, and it
            // is not recomputed later.
            int borderLeft= Convert.ToInt32(this.Width * 0.02);
            int borderBottom= Convert.ToInt32(this.Width * 0.01);
            panelBody.Padding = new Padding() { Left = borderLeft, Right = borderLeft, Bottom = borderBottom };
            layoutPanel = new TableLayoutPanel();
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
           panelBody.Controls.Add(layoutPanel);
            DynamicLayout();
        }

        private void DynamicLayout()
        {
            for (int i=0;i<rowCount;i++)
            {
                // Equal Percent weights share the space evenly, so with the defaults each of the
                // 14 rows, the title row included, gets one fourteenth of the height.
                layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            }
            layoutPanel.ColumnCount = columnCount;
            for(int i=0;i<columnCount;i++)
            {
                layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            }
                  
        }
    }
}
