using DSkin.DirectUI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// 主窗体“更多”按钮弹出的菜单。点击一项后隐藏自己并通过 OnClick 告诉主窗体是哪一项。
    /// </summary>
    public partial class MorePopupList : Form
    {
        /// <summary>
        /// 菜单项
        /// </summary>
        public enum OperationEnum
        {
            Setting,
            Activate,
            Update,
            MailError,
            About,
            Exit
        }

        public event Action<OperationEnum> OnClick;

        public MorePopupList()
        {
            InitializeComponent();
            InitItems();
        }

        private void InitItems()
        {
            DuiListBox listbox = new DuiListBox();
            listbox.Width = dSkinPanel.Width;
            listbox.Items.Add(CreateItem("设置", OperationEnum.Setting));
            listbox.Items.Add(CreateItem("激活", OperationEnum.Activate));
            listbox.Items.Add(CreateItem("检查更新", OperationEnum.Update));
            listbox.Items.Add(CreateItem("发送错误日志", OperationEnum.MailError));
            listbox.Items.Add(CreateItem("关于我们", OperationEnum.About));
            listbox.Items.Add(CreateItem("退出", OperationEnum.Exit));
            listbox.LayoutContent();
            dSkinPanel.DUIControls.Add(listbox);
            this.ClientSize = new Size(this.ClientSize.Width, listbox.Height);
        }

        private DuiLabel CreateItem(string text, OperationEnum operation)
        {
            DuiLabel label = new DuiLabel()
            {
                Text = text,
                Width = dSkinPanel.Width,
                Height = 36,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("微软雅黑", 10.5f),
                ForeColor = Color.FromArgb(51, 51, 51),
                Tag = operation,
            };
            label.MouseEnter += (object d, MouseEventArgs e) =>
            {
                label.BackColor = Color.FromArgb(235, 244, 254);
            };
            label.MouseLeave += (object d, EventArgs e) =>
            {
                label.BackColor = Color.Transparent;
            };
            label.MouseClick += Item_MouseClick;
            return label;
        }

        private void Item_MouseClick(object sender, DuiMouseEventArgs e)
        {
            var label = sender as DuiLabel;
            label.BackColor = Color.Transparent;
            this.Visible = false;
            OnClick?.Invoke((OperationEnum)label.Tag);
        }
    }
}
