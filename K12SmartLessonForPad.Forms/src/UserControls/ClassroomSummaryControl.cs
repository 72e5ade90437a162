/*
 * Shows a school and class header above three counts: a total, a counted group, and the remainder.
 * The constructor chooses the captions, online and offline for a login view or submitted and not
 * submitted for an answer view. The total is set once, the counted group is set or stepped by one,
 * and the remainder is always recomputed as total minus counted.
 */
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    public partial class ClassroomSummaryControl : UserControl
    {
        public enum Type
        {
            Login,
            Answer
        }

        public ClassroomSummaryControl(string schoolName,string className,Type type)
        {
            InitializeComponent();

            this.lbSchoolName.Text = schoolName;
            this.lbClassName.Text = className;

            // Any other value keeps the captions from the designer.
            if (type == Type.Login)
            {
                this.lbSubmitText.Text = "在线人数";
                this.lbUnsubmitText.Text = "离线人数";
            }else if (type == Type.Answer)
            {
                this.lbSubmitText.Text = "已提交人数";
                this.lbUnsubmitText.Text = "未提交";
            }
        }
        /// <summary>
        /// 班级键
        /// </summary>
        public string ClassKey { set; get; }

        /// <summary>
        /// The total is kept only so RefreshCount can derive the remainder. SetTotalCount does not
        /// update the remainder label, so call SetSubmitCount afterwards to show it.
        /// </summary>
        private int totalCount = 0;
        /// <summary>
        /// 设置总数
        /// </summary>
        /// <param name="count"></param>
        public void SetTotalCount(int count)
        {
            this.totalCount = count;
            this.lbTotalCount.Text = count.ToString();
        }
        private int submitCount = 0;
        /// <summary>
        /// 设置提交数量
        /// </summary>
        /// <param name="count"></param>
        public void SetSubmitCount(int count)
        {
            this.submitCount = count;
            this.RefreshCount();
        }
        /// <summary>
        /// 增加提交数量
        /// </summary>
        public void AddSubmitCount()
        {
            // There is no bounds check, so the count can exceed the total or go below zero, and
            // the remainder follows either way.
            this.submitCount++;

            this.RefreshCount();
        }
        /// <summary>
        /// 减少提交数量
        /// </summary>
        public void SubtractSubmitCount()
        {
            this.submitCount--;

            this.RefreshCount();
        }

        /// <summary>
        /// With a total of 40 and 25 counted, the labels show 25 and 15.
        /// </summary>
        private void RefreshCount()
        {
            try
            {
                this.lbSubmit.Text = submitCount.ToString();
                this.lbUnSubmit.Text = (totalCount - submitCount).ToString();
            }
            catch (Exception)
            {
            }
        }
    }
}
