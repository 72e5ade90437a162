/*
 * Shows student groups as bordered panels of names laid out in columns. A callback receives a
 * StudentGroupInfo whose Information string is JSON and hands it to InitList on the form's thread.
 * InitList deserializes that JSON into the nested StudentGroup, StudentGroupItem and ItemBean
 * classes. It then empties and reuses one FlowLayoutPanel, adding one panel per group with the
 * title on top and the names below. Exceptions raised while parsing or laying out are logged, not
 * rethrown.
 */
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Forms.Manager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmStudentGroup : BaseCommandForm
    {
        private IContainer components;
        /// <summary>
        /// One scrolling container is reused by every InitList call. Its controls are cleared
        /// first, so loading data again replaces the old groups rather than stacking new ones under
        /// them.
        /// </summary>
        private FlowLayoutPanel panel = new FlowLayoutPanel();
        public FrmStudentGroup()
        {
            InitializeComponent();
            Load += FrmStudentGroup_Load;
        }

        private void FrmStudentGroup_Load(object sender, EventArgs e)
        {

        }

        private void Callback(StudentGroupInfo studentGroupInfo, bool isSuccess, Exception ex)
        {
            // Invoke runs InitList on the thread that owns the form, so the labels and panels are
            // created and added there.
            this.Invoke(new Action<string>(InitList), new object[] { studentGroupInfo.Information });
        }

        private void InitList(string json)
        {
            try
            {
                var studentGroup = JsonConvert.DeserializeObject<StudentGroup>(json);


                panel.Controls.Clear();
                panel.AutoScroll = true;
                panel.Width = this.Width;
                panel.Height = this.Height - 10;
                panel.Location = new Point(10, 10);
                panel.FlowDirection = FlowDirection.LeftToRight;

                this.Controls.Add(panel);

                foreach (var item in studentGroup.list)
                {

                    // h records the lowest name bottom across all columns and becomes the group
                    // panel's height. num is the number of names per column.
                    var h = 0;
                    var num = 5;
                    var p = new Panel();
                    p.BorderStyle = BorderStyle.FixedSingle;

                    var title = new Label();
                    title.Font = new Font("微软雅黑", 34F, FontStyle.Bold);
                    title.Text = "--" + item.group_title + "--";
                    title.AutoSize = true;
                    p.Controls.Add(title);

                    // top is the title's height, so each column of names starts just below the
                    // title.
                    var top = title.Height;

                    var students = item.itemBeans.Select(bean => bean.student_name).ToList();
                    var y = 0;
                    var maxWidth = 180;
                    for (int i = 0; i < students.Count(); i++)
                    {


                        // Every fifth name starts a new column, so y goes back to the top. With 12
                        // names, indexes 0–4 fill column 0, 5–9 fill column 1 and 10–11 fill
                        // column 2.
                        if (i % num == 0)
                        {
                            y = top;
                        }
                        var w = (i / num);//列

                        var s = students[i];
                        Label label = new Label();
                        label.Font = new Font("微软雅黑", 34F);
                        label.Text = s;
                        label.Location = new Point(w * maxWidth, y);
                        label.AutoSize = true;
                        // The width is capped at the 180-pixel column, while a height of 0 leaves
                        // the height unlimited. A long name therefore wraps instead of running
                        // into the next column.
                        label.MaximumSize = new Size(maxWidth, 0);
                        p.Controls.Add(label);
                        y += label.Height;
                        h = Math.Max(h, y);
                    }
                    p.Height = h;
                    // The column count is a ceiling division. For 12 names, 12/5 gives 2, plus 1
                    // for the remainder, so the panel is 3 × 180 = 540 pixels wide.
                    p.Width = (students.Count() / num + (students.Count() % num == 0 ? 0 : 1)) * maxWidth;
                    panel.Controls.Add(p);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// These classes give the shape of the JSON in Information, and their property names match
        /// its keys as written. Each constructor starts with an empty list, so a missing list key
        /// yields no entries instead of null.
        /// </summary>
        public class StudentGroup
        {
            public StudentGroup()
            {
                list = new List<StudentGroupItem>();
            }
            public string class_id { get; set; }
            public int groupNmber { get; set; }
            public List<StudentGroupItem> list { get; set; }
        }


        public class StudentGroupItem
        {
            public StudentGroupItem()
            {
                itemBeans = new List<ItemBean>();
            }
            public string group_id { get; set; }
            public string group_title { get; set; }
            public List<ItemBean> itemBeans { get; set; }
        }

        public class ItemBean
        {
            public string groupId { get; set; }
            public string kid { get; set; }
            public string student_name { get; set; }
        }
        private void button1_Click(object sender, EventArgs e)
        {

        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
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
