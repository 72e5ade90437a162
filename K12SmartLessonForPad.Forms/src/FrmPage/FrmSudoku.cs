/*
 * Shows up to nine images in a grid sized to the image count, each optionally overlaid with a
 * student name. ShowImages first calls InitTableStyle, which releases the images, labels, fonts
 * and controls of the previous batch, picks the row and column counts and resets the percent sizes
 * through SetGridSize. FillInTableControl then loads each file into a PictureBox, filling cells in
 * row-major order. DisposeResource also runs when the form closes, so the last batch's images are
 * released.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmSudoku : BaseCommandForm
    {
        public FrmSudoku()
        {
            InitializeComponent();
            // The form is made full-screen, borderless and kept off the taskbar here in code, not
            // in the designer.
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;

            this.Load += FrmSudoku_Load;
            this.FormClosing += FrmSudoku_FormClosing;

        }

        private void FrmSudoku_Load(object sender, EventArgs e)
        {
        }

        private void FrmSudoku_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Releases the images before the table itself is disposed.
            DisposeResource();
            this.tableLayoutPanel1.Dispose();
        }

        private void InitTableStyle(int count)
        {
            // Images are disposed while the picture boxes are still in the table, because
            // DisposeResource walks tableLayoutPanel1.Controls and would find nothing after Clear.
            DisposeResource();
            var oldControls = tableLayoutPanel1.Controls.Cast<Control>().ToArray();
            tableLayoutPanel1.Controls.Clear();
            foreach (var old in oldControls)
            {
                // Each name label's font is taken before the label is disposed and is then
                // disposed as well.
                foreach (var label in old.Controls.OfType<Label>().ToArray())
                {
                    var font = label.Font;
                    label.Dispose();
                    font.Dispose();
                }
                old.Dispose();
            }
            // Layouts by count: 1 gives 1×1, 2 gives two columns in one row, 3–4 give 2×2, 5–6
            // give three columns in two rows, and 7–9 give 3×3. A count of 0, or of 10 or more,
            // matches no case and keeps the previous row and column counts.
            if (count == 1)
            {
                tableLayoutPanel1.ColumnCount = 1;
                tableLayoutPanel1.RowCount = 1;
            }
            if (count == 2)
            {
                tableLayoutPanel1.ColumnCount = 2;
                tableLayoutPanel1.RowCount = 1;
            }
            if (count > 2 && count < 5)
            {
                tableLayoutPanel1.ColumnCount = 2;
                tableLayoutPanel1.RowCount = 2;
            }
            if (count >= 5 && count < 7)
            {
                tableLayoutPanel1.ColumnCount = 3;
                tableLayoutPanel1.RowCount = 2;
            }
            if (count >= 7 && count < 10)
            {
                tableLayoutPanel1.ColumnCount = 3;
                tableLayoutPanel1.RowCount = 3;
            }
            // New styles are appended to the style collections, and SetGridSize then sets the
            // first RowCount and ColumnCount entries.
            for (int i = 0; i < tableLayoutPanel1.RowCount; i++)
            {
                tableLayoutPanel1.RowStyles.Add(new RowStyle());
            }
            for (int i =0;i<tableLayoutPanel1.ColumnCount;i++)
            {
                tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            }
            SetGridSize();
        }

        public virtual void SetGridSize()
        {
            int tableW = tableLayoutPanel1.Width;
            int tableH = tableLayoutPanel1.Height;
            int rowCount = tableLayoutPanel1.RowCount;
            int columnCount = tableLayoutPanel1.ColumnCount;

            int oddH = tableH % rowCount;
            int oddW = tableW % columnCount;
            int averageH = tableH / rowCount;
            int averageW = tableW / columnCount;
            for (int i = 0; i < rowCount; i++)
            {
                RowStyle rowStyle = tableLayoutPanel1.RowStyles[i];
                rowStyle.SizeType = SizeType.Percent;
                // Percent styles are relative, so giving each row 1/rowCount, for example 1/3 for
                // three rows, splits the height evenly.
                rowStyle.Height = 1 / (float)rowCount;
            }
            for (int j = 0; j < columnCount; j++)
            {
                ColumnStyle columnStyle = tableLayoutPanel1.ColumnStyles[j];
                columnStyle.SizeType = SizeType.Percent;
                columnStyle.Width = 1 / (float)columnCount;
            }
        }


        /// <summary>
        /// 将图片添加进表格
        /// </summary>
        /// <param name="evt"></param>
        private void FillInTableControl(K12SmartLessonForPad.Data.Dto.Models.ImageSudoku evt)
        {
            int m = 0;
            // An empty list adds no pictures and leaves the grid empty.
            if (evt.names.Count() == 0)
            {
                return;
            }
            for (int i = 0; i < tableLayoutPanel1.RowCount; i++)
            {
                for (int j = 0; j < tableLayoutPanel1.ColumnCount; j++)
                {
                    PictureBox pictureBox = new PictureBox();
                    // Image.FromFile keeps the file open until the image is disposed, which
                    // DisposeResource does on the next batch or on closing.
                    pictureBox.Image = Image.FromFile(evt.names[m]);
                    // In the one-row, two-column layout, pictures are sized to half the table and
                    // anchored left and right instead of filling their cells.
                    if (tableLayoutPanel1.RowCount == 1 && tableLayoutPanel1.ColumnCount == 2)
                    {
                        pictureBox.Width = tableLayoutPanel1.Width / 2;
                        pictureBox.Height = tableLayoutPanel1.Height / 2;
                        pictureBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    }
                    else
                    {
                        pictureBox.Dock = DockStyle.Fill;
                    }

                    pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                    this.tableLayoutPanel1.SetRow(pictureBox, i);
                    this.tableLayoutPanel1.SetColumn(pictureBox, j);
                    tableLayoutPanel1.Controls.Add(pictureBox);

                    // Names are optional and matched by index, so a missing or shorter stdentName
                    // list leaves the later pictures without a label.
                    if (evt.stdentName != null && evt.stdentName.Count() > m)
                    {
                        //显示学生姓名
                        Label labelStudentname = new Label() ;
                        labelStudentname.BackColor = Color.FromArgb(100, 0, 0, 0);
                        labelStudentname.ForeColor = Color.White;
                        labelStudentname.AutoSize = true;
                        labelStudentname.Font = new Font("微软雅黑", 24F);
                        labelStudentname.Text = evt.stdentName[m];
                        pictureBox.Controls.Add(labelStudentname);
                        // The label is positioned after its text is set, so its width is used to
                        // push its right edge to the picture's right edge at the top.
                        labelStudentname.Location = new Point(pictureBox.Width - labelStudentname.Width, 0);
                    }
                    m++;
                    // Stops once every file has been placed; with five images in the 3×2 grid, the
                    // last cell stays empty.
                    if (m > evt.names.Count() - 1)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        private void DisposeResource()
        {
            foreach (object control in tableLayoutPanel1.Controls)
            {
                // Expects every control in the table to be a PictureBox holding an image, which is
                // what FillInTableControl adds.
                var pictureBox = control as PictureBox;
                pictureBox.Image.Dispose();
                pictureBox.Image = null;
            }
        }

        public void  ShowImages(K12SmartLessonForPad.Data.Dto.Models.ImageSudoku evt)
        {
            InitTableStyle(evt.names.Count());
            FillInTableControl(evt);
        }
    }
}
