/*
 * Shows up to nine images in an equal grid on a borderless, maximized form, each optionally
 * captioned with a student name in its top right corner. ShowImages picks the row and column count
 * from the number of images and frees the previous picture boxes, their images and caption fonts.
 * It then loads each file into a new picture box in row-major order. Images are released again
 * when the form closes.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using System;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmSudoku : BaseCommandForm
    {
        public FrmSudoku()
        {
            InitializeComponent();
            // Set after InitializeComponent so the form opens full screen, without a border, and
            // hidden from the taskbar.
            WindowState = FormWindowState.Maximized;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Load += FrmSudoku_Load;
            FormClosing += FrmSudoku_FormClosing;
        }

        private void FrmSudoku_Load(object sender, EventArgs e)
        {
        }

        private void FrmSudoku_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Each picture's image is freed before the table itself is disposed.
            DisposeResource();
            tableLayoutPanel1.Dispose();
        }

        /// <summary>
        /// 根据切图的个数初始化布局显示
        /// </summary>
        /// <param name="count"></param>
        private void InitTableStyle(int count)
        {
            // Images are released first. The children are then copied to an array so they can
            // still be disposed after Controls.Clear detaches them, and each caption's font is
            // disposed along with its label.
            DisposeResource();
            var oldControls = tableLayoutPanel1.Controls.Cast<Control>().ToArray();
            tableLayoutPanel1.Controls.Clear();
            foreach (var old in oldControls)
            {
                foreach (var label in old.Controls.OfType<System.Windows.Forms.Label>().ToArray())
                {
                    var font = label.Font;
                    label.Dispose();
                    font.Dispose();
                }
                old.Dispose();
            }
            // Grid shape by count: 1 gives 1x1, 2 gives 2 columns by 1 row, 3–4 give 2x2, 5–6 give
            // 3 columns by 2 rows, and 7–9 give 3x3. For example, 5 images use a 3x2 grid and
            // leave one cell empty.
            if (count == 1)
            {
                tableLayoutPanel1.ColumnCount = 1;
                tableLayoutPanel1.RowCount = 1;
            }
            else if (count == 2)
            {
                tableLayoutPanel1.ColumnCount = 2;
                tableLayoutPanel1.RowCount = 1;
            }
            else if (count > 2 && count < 5)
            {
                tableLayoutPanel1.ColumnCount = 2;
                tableLayoutPanel1.RowCount = 2;
            }
            else if (count >= 5 && count < 7)
            {
                tableLayoutPanel1.ColumnCount = 3;
                tableLayoutPanel1.RowCount = 2;
            }
            else if (count >= 7 && count < 10)
            {
                tableLayoutPanel1.ColumnCount = 3;
                tableLayoutPanel1.RowCount = 3;
            }

            // One style is added per row and per column so SetGridSize can index them.
            for (int i = 0; i < tableLayoutPanel1.RowCount; i++)
            {
                tableLayoutPanel1.RowStyles.Add(new RowStyle());
            }
            for (int i = 0; i < tableLayoutPanel1.ColumnCount; i++)
            {
                tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            }
            SetGridSize();
        }
        /// <summary>
        /// 设置单元格大小
        /// </summary>
        public virtual void SetGridSize()
        {
            var rows = tableLayoutPanel1.RowCount;
            var cols = tableLayoutPanel1.ColumnCount;

            // Every row and every column gets the same percent value, so the cells share space
            // equally. With 3 rows, each row gets 1/3.
            for (int currentCol = 0; currentCol < rows; currentCol++)
            {
                var rowStyle = tableLayoutPanel1.RowStyles[currentCol];
                rowStyle.SizeType = SizeType.Percent;
                rowStyle.Height = 1f / rows;
            }
            for (int currentRow = 0; currentRow < cols; currentRow++)
            {
                var columnStyle = tableLayoutPanel1.ColumnStyles[currentRow];
                columnStyle.SizeType = SizeType.Percent;
                columnStyle.Width = 1f / cols;
            }
        }

        /// <summary>
        /// 把图片填充到界面表格
        /// </summary>
        /// <param name="evt"></param>
        private void FillInTableControl(ImageSudoku evt)
        {
            int idx = 0;
            // An empty name list adds no picture boxes.
            if (evt.names.Count() == 0)
            {
                return;
            }
            // Fills cells row by row while idx walks evt.names. The return after the last image
            // leaves any remaining cells empty.
            for (int rowIndex = 0; rowIndex < tableLayoutPanel1.RowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < tableLayoutPanel1.ColumnCount; columnIndex++)
                {
                    PictureBox pbox = new PictureBox();
                    pbox.Image = System.Drawing.Image.FromFile(evt.names[idx]);
                    // In the one-row, two-column layout the boxes are sized to half the table and
                    // anchored left and right. Every other layout docks the box to fill its cell.
                    if (tableLayoutPanel1.RowCount == 1 && tableLayoutPanel1.ColumnCount == 2)
                    {
                        pbox.Width = tableLayoutPanel1.Width / 2;
                        pbox.Height = tableLayoutPanel1.Height / 2;
                        pbox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    }
                    else
                    {
                        pbox.Dock = DockStyle.Fill;
                    }
                    pbox.SizeMode = PictureBoxSizeMode.StretchImage;
                    tableLayoutPanel1.SetRow(pbox, rowIndex);
                    tableLayoutPanel1.SetColumn(pbox, columnIndex);
                    tableLayoutPanel1.Controls.Add(pbox);
                    // A caption is added only when stdentName has an entry at idx. It is placed in
                    // the picture's top right corner on a semi-transparent black background.
                    if(evt.stdentName!=null&&evt.stdentName.Count()> idx)
                    {
                        var label = new System.Windows.Forms.Label();
                        label.BackColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
                        label.ForeColor = System.Drawing.Color.White;
                        label.AutoSize = true;
                        label.Font = new System.Drawing.Font("微软雅黑", 24F);
                        label.Text = evt.stdentName[idx];
                        pbox.Controls.Add(label);
                        label.Location = new System.Drawing.Point(pbox.Width - label.Width,0);
                    }
                    idx++;
                    if (idx > evt.names.Count() - 1)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 释放Box的Image
        /// </summary>
        private void DisposeResource()
        {
            foreach (var item in tableLayoutPanel1.Controls)
            {
                PictureBox pbox = item as PictureBox;
                // Releases each picture's bitmap and clears the reference before the boxes are
                // cleared or disposed.
                pbox.Image.Dispose();
                pbox.Image = null;
            }
        }

        public void ShowImages(ImageSudoku evt)
        {
            // The layout must be built before filling, because FillInTableControl reads RowCount
            // and ColumnCount.
            InitTableStyle(evt.names.Count());
            FillInTableControl(evt);
        }

    }
}
#pragma warning restore 1591
