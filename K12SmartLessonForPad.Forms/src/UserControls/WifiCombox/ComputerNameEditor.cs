/*
 * Shows a class name kept by CustomerSettingManager in a borderless text box and lets the user
 * change it. On load the box is filled from the stored name, that text becomes the baseline and
 * the box is locked. The edit icon toggles editing, and turning editing off, pressing Enter or the
 * box losing focus all call SetValue. SetValue stores the text only when it differs from the
 * baseline, then re-reads the stored name, locks the box and shows a confirmation dialog.
 */
using DSkin.Controls;
using DSkin.DirectUI;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Properties;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Utility;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls.WifiCombox
{
    public partial class ComputerNameEditor : UserControl
    {
        private bool isEditable;
        /// <summary>
        /// Text last known to match the stored name; SetValue compares against it so unchanged text
        /// is never written.
        /// </summary>
        private string oldTextboxValue = string.Empty;
        public ComputerNameEditor()
        {
            InitializeComponent();
            this.Load += ComputerNameEditor_Load;
            this.Paint += ComputerNameEditor_Paint;
            this.dTextbox.LostFocus += DTextbox_LostFocus;
            this.dTextbox.KeyUp += dTextbox_KeyUp;
        }

        /// <summary>
        /// Editing is on only when the box is both writable and enabled; while disabled it cannot
        /// take focus or input.
        /// </summary>
        bool IsEditable
        {
            get { return isEditable; }
            set
            {
                isEditable = value;
                dTextbox.ReadOnly = !value;
                dTextbox.Enabled = value;
            }
        }

        private void ComputerNameEditor_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(193, 193, 193), 2), 0, 0, this.Width, this.Height);
        }

        void ComputerNameEditor_Load(object sender, EventArgs e)
        {
            dTextbox.Text = CustomerSettingManager.GetClassName();
            oldTextboxValue = dTextbox.Text;
            // The box starts locked, so the user must click the edit icon before typing.
            IsEditable = false;
        }

        private void pb_edit_Click(object sender, EventArgs e)
        {
            // Goes through the property so ReadOnly and Enabled follow the new state.
            IsEditable = !isEditable;

            if (isEditable)
            {
                dTextbox.Focus();
            }
            // Leaving edit mode by the icon commits the text.
            if (!isEditable)
            {
                SetValue();
            }
        }

        void dTextbox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SetValue();
            }
        }

        void DTextbox_LostFocus(object sender, EventArgs e)
        {
            SetValue();
        }

        private void SetValue()
        {
            // With unchanged text nothing is stored, no dialog appears and editing stays on.
            if (oldTextboxValue == dTextbox.Text)
                return;
            CustomerSettingManager.SetClassName(dTextbox.Text);
            // Shows what the setting manager actually returns rather than the typed text.
            this.dTextbox.Text = CustomerSettingManager.GetClassName();
            // The baseline is updated before the box is disabled: if disabling raises LostFocus,
            // the re-entered SetValue sees matching text and returns at once.
            oldTextboxValue = dTextbox.Text;
            IsEditable = false;
            FrmMessageBox.ShowDialog("", "修改成功,下次启动时生效", "学生下次连接时会看到新的班级名称", FrmMessageBox.MessageboxType.OK, false);
        }
    }
}
