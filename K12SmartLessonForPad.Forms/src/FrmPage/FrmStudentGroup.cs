/*
 * Shows how students are split into groups as nested panels. Callback takes the JSON text carried
 * by a StudentGroupInfo and passes it through Invoke to InitList on the UI thread. InitList
 * deserializes the text into StudentGroup and builds one bordered panel per group inside a
 * scrolling flow panel. In each group panel, a bold title sits above the student names, which are
 * laid out column by column, five names to a column and 180 pixels per column. Parse and layout
 * exceptions are logged, not rethrown.
 */
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.UserControls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 分组展示
    /// </summary>
    public class FrmStudentGroup : BaseCommandForm
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// One flow panel is kept for the life of the form, and each InitList call refills it
        /// instead of creating a new one.
        /// </summary>
        private FlowLayoutPanel panel = new FlowLayoutPanel();
        public FrmStudentGroup()
        {
            InitializeComponent();
            this.Load += FrmStudentGroup_Load;
        }

        private void FrmStudentGroup_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 加载学生分组信息
        /// </summary>
        private void Callback(StudentGroupInfo studentGroupInfo, bool isSuccess, Exception ex)
        {
            // Invoke runs InitList on the UI thread and blocks this caller until it returns, so
            // the control changes never happen on the thread that raised the callback.
            this.Invoke(new Action<string>(InitList), new object[] { studentGroupInfo.Information});
        }

        private void InitList(string json)
        {
            // Any failure here goes to the catch and is only logged, so whatever group panels were
            // already added stay on screen.
            try
            {
                var sg = JsonConvert.DeserializeObject<StudentGroup>(json);
                // Removes the previous call's group panels so repeated loads don't stack duplicate
                // groups.
                panel.Controls.Clear();
                panel.AutoScroll = true;
                panel.Width = this.Width;
                // The height leaves 10 pixels so the panel, offset 10 pixels down, still fits in
                // the form.
                panel.Height = this.Height - 10;
                panel.Location = new Point(10, 10);
                panel.FlowDirection = FlowDirection.LeftToRight;
                this.Controls.Add(panel);
                const int columnCount = 5;//每个组每一行几个学生
                const int itemWith = 180;
                foreach (var item in sg.list)
                {
                    int maxHeight = 0;
                    Panel itemPanel = new Panel();
                    itemPanel.BorderStyle = BorderStyle.FixedSingle;
                    var groupLabel = new Label()
                    {
                        Font = new Font("微软雅黑", 34,FontStyle.Bold),
                        Text = "--" + item.group_title + "--"
                    };
                    groupLabel.AutoSize = true;
                    itemPanel.Controls.Add(groupLabel);
                    // Every column of names starts just below the title, at the title label's
                    // auto-sized height.
                    int defaultHeight = groupLabel.Height;
                    //学生列表
                    List<string> lstStudentName = item.itemBeans.Select(p => p.student_name).ToList();
                    int itemHeight = 0;
                    for (int i = 0; i < lstStudentName.Count(); i ++)
                    {
                        // Every fifth name starts a new column at the top, for example at i = 0,
                        // 5, 10.
                        if(i % columnCount == 0)
                        {
                            itemHeight = defaultHeight;
                        }
                        // This value is the column index, not a width. For example, i = 7 gives
                        // column 1 (x = 180) and row 2 within that column.
                        int itemWidth = i / columnCount;
                        var sName = lstStudentName[i];
                        Label label = new Label();
                        label.Font = new Font("微软雅黑", 34);
                        label.Text = sName;
                        label.Location = new Point(itemWidth * itemWith, itemHeight);
                        label.AutoSize = true;
                        // The width cap of 180 makes long names wrap inside their column, and a
                        // height of 0 leaves the height unlimited.
                        label.MaximumSize = new Size(itemWith, 0);
                        itemPanel.Controls.Add(label);
                        itemHeight += label.Height;
                        // Tracks the bottom of the tallest column, which becomes the group panel's
                        // height.
                        maxHeight = Math.Max(maxHeight, itemHeight);
                    }
                    itemPanel.Height = maxHeight;
                    // The width is the number of columns, rounded up, times 180. For example, 12
                    // names gives 12/5 = 2 plus 1 for the remainder, so 3 columns and 540 pixels.
                    // With no names, both width and height are 0.
                    itemPanel.Width = (lstStudentName.Count() / columnCount + (lstStudentName.Count() % columnCount == 0 ? 0 : 1)) * (itemWith);
                    panel.Controls.Add(itemPanel);
                }
            }
            catch (Exception ex)
            {
                    LoggerManager.LogInstance.Error(ex);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 学生分组信息
        /// </summary>
        public class StudentGroup
        {
            public StudentGroup()
            {
                // The list starts empty so that an object built without this key still gives the
                // foreach an empty list rather than null.
                list = new List<StudentGroupItem>();
            }
            /// <summary>
            /// 班级ID
            /// </summary>
            public string class_id { get; set; }
            /// <summary>
            /// 分组数
            /// </summary>
            public int groupNmber { get; set; }
            /// <summary>
            /// 组学生
            /// </summary>
            public List<StudentGroupItem> list { get; set; }
        }

        /// <summary>
        /// 学生分组
        /// </summary>
        public class StudentGroupItem
        {
            public StudentGroupItem()
            {
                // Starts empty for the same reason, so the name projection in InitList has a list
                // to select from.
                itemBeans = new List<ItemBean>();
            }
            /// <summary>
            /// 分组的小组id
            /// </summary>
            public string group_id { get; set; }
            /// <summary>
            /// 小组标题
            /// </summary>
            public string group_title { get; set; }
            /// <summary>
            /// 小组学生
            /// </summary>
            public List<ItemBean> itemBeans { get; set; }
        }

        public class ItemBean
        {
            public string groupId { get; set; }
            public string kid { get; set; }
            public string student_name { get; set; }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container if one exists, then lets the base form release its
            // own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmStudentGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmStudentGroup";
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
