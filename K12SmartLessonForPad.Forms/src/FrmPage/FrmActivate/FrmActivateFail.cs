/*
 * Activation-failure dialog that places a CtrlActivateFail in the body and closes itself when that
 * control raises OnExit. The error text can be supplied before or after the form loads.
 */
using DSkin.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    /// <summary>
    /// 激活
    /// </summary>
    public class FrmActivateFail : FrmActivateBaseFormClass
    {


        DSkin.Controls.DSkinPanel mBody;

        CtrlActivateFail mCtrlFail;

        String mContent;

        private IContainer components;

        public FrmActivateFail()
        {
            InitializeComponent();
            Load += FrmActivateCodeInput_Load;
        }

        private void FrmActivateCodeInput_Load(object sender, EventArgs e)
        {
            // Runs after the base Load handler built the header, so the title lands on the live
            // label.
            Title = ("激活授权");
        }

        protected override void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {
            mCtrlFail = new CtrlActivateFail();
            mCtrlFail.OnExit += MCtrlSuccess_OnExit;
            // Applies any error text SetError stored before the body existed.
            mCtrlFail.Content = mContent;
            mBody = body;
            mBody.Controls.Add(mCtrlFail);
        }

        private void MCtrlSuccess_OnExit()
        {
            this.Close();
        }

        /// <summary>
        /// Before Load, mCtrlFail is still null, so the text is held in mContent for
        /// CreateBodyControl; afterwards it goes straight to the control.
        /// </summary>
        public void SetError(String error)
        {
            if (mCtrlFail != null)
            { 
                mCtrlFail.Content = error;
                return;
            }
            mContent = error;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FrmActivateCodeInput";
        }
    }
}
