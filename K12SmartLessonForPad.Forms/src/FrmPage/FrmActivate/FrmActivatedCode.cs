/*
 * Window that shows the current activation code and lets it be changed. CreateBodyControl builds
 * three controls up front from ActivateModel and shows the current-code view first. Its modify
 * event swaps in the edit control, whose confirm event sends the new code to ActivateManager. On
 * success the success control replaces it, and its exit closes the window; a failed activation
 * keeps the edit control and shows the error in a separate dialog.
 */
using DSkin.Controls;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public class FrmActivatedCode : FrmActivateBaseFormClass
    {
        private DSkin.Controls.DSkinPanel mBody;

        private CtrlActivatedCode mCtrlActivatedCode;
        private CtrlModifyActivateCode mCtrlModifyActivateCode;
        private CtrlActivateSuccess mCtrlActivateSuccess;
        private System.ComponentModel.IContainer components;

        public FrmActivatedCode()
        {
            this.InitializeComponent();

            this.Load += FrmActivatedCode_Load;
        }

        private void FrmActivatedCode_Load(object sender, EventArgs e)
        {
            this.Title = "激活授权";
        }

        /// <summary>
        /// Reads ActivateModel.ActiveCode, so ActivateModel must be set before the base form calls
        /// this; the edit control starts with the current code.
        /// </summary>
        protected override void CreateBodyControl(DSkinPanel body)
        {
            mCtrlActivatedCode = new CtrlActivatedCode();
            mCtrlActivatedCode.OnModify += MCtrlActivatedCode_OnModify;
            mCtrlActivatedCode.SetContent(this.ActivateModel);

            mCtrlModifyActivateCode = new CtrlModifyActivateCode(this.ActivateModel.ActiveCode);
            mCtrlModifyActivateCode.OnComfirm += MCtrlModifyActivateCode_OnComfirm;

            mCtrlActivateSuccess = new CtrlActivateSuccess();
            mCtrlActivateSuccess.OnExit += MCtrlActivateSuccess_OnExit;

            // Kept so the event handlers can later replace the panel's single child.
            this.mBody = body;
            this.mBody.Controls.Add(mCtrlActivatedCode);
        }

        private void MCtrlActivateSuccess_OnExit()
        {
            this.Close();
        }

        /// <summary>
        /// After the await this may run off the UI thread, so the failure dialog is created and
        /// shown through Invoke; the return inside the lambda ends only the lambda.
        /// </summary>
        private async void MCtrlModifyActivateCode_OnComfirm(string code)
        {
            var result = await ActivateManager.Instance.Activate(code, "");
            // Treated as failure when an error type is reported or when the result is not valid.
            if (result.Type != ServerVerifyResult.ErrorType.None || !result.IsVaild)
            {
                this.Invoke(new Action(
                    () =>
                    {
                        FrmActivateFail frmActivateFail = new FrmActivateFail();
                        frmActivateFail.SetError(result.ErrorMsg);
                        frmActivateFail.ShowDialog();
                        return;
                    }
                    )
                    );
                return;
            }
            // Cleared before adding, so the success control is the only child shown.
            mBody.Controls.Clear();
            mCtrlActivateSuccess.Content = "激活码修改成功！";
            mBody.Controls.Add(mCtrlActivateSuccess);
        }

        private void MCtrlActivatedCode_OnModify()
        {
            // Same swap pattern: clearing first leaves only the edit control visible.
            mBody.Controls.Clear();
            mBody.Controls.Add(mCtrlModifyActivateCode);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FrmActivatedCode";
        }
    }
}
