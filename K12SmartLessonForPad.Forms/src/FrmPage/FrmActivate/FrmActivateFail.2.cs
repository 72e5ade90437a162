/*
 * Modal error dialog for a failed activation that places the failure panel in the base form's
 * body. SetError may be called before the dialog is shown: the text is buffered in mContent and
 * handed to the panel when the body is built on Load, and after that it goes straight to the
 * panel.
 */
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class FrmActivateFail : FrmActivateBaseFormClass
    {
        private DSkin.Controls.DSkinPanel mBody;
        CtrlActivateFail mCtrlFail = null;
        private string mContent;
        public FrmActivateFail()
        {
            InitializeComponent();
            this.Load += FrmActivateCodeInput_Load;
        }

        private void FrmActivateCodeInput_Load(object sender, EventArgs e)
        {
            this.Title = "激活授权";
        }

        protected override void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {
            mCtrlFail = new CtrlActivateFail();
            // The panel's acknowledge button simply closes this dialog.
            mCtrlFail.OnExit += MCtrlSuccess_OnExit;
            mCtrlFail.Content = mContent;
            mBody = body;
            mBody.Controls.Add(mCtrlFail);
        }

        private void MCtrlSuccess_OnExit()
        {
            this.Close();
        }

        public void SetError(string error)
        {
            if (mCtrlFail != null)
            {
                mCtrlFail.Content = error;
            }else
            {
                mContent = error;
            }
        }
    }
}
