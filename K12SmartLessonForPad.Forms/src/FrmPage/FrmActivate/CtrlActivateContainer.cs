/*
 * Shows one activation page at a time inside a fill-docked panel and swaps pages by clearing the
 * panel and adding the next one. activateType chooses whether codes and status come from
 * ActivateManager with an ActivateModel (0) or from CloudActivateManager with a CloudActivateModel
 * (1). On Load it shows the code-input page when no code or expiry is known, and otherwise the
 * activated-code page. Activating or changing a code leads to the success page, whose exit returns
 * to a refreshed activated-code page. Each successful activation reloads the model from its
 * manager and publishes CloudRoomActivateStatus.
 */
using DSkin.Controls;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlActivateContainer : DSkinUserControl
    {


        /// <summary>
        /// Holds only the page now on screen; every switch clears it before adding the next page.
        /// </summary>
        private DSkinPanel mBody;
        private CtrlActivateCodeInput mCtrlActivateCodeInput;
        private CtrlActivateSuccess mCtrlSuccess;
        private CtrlActivatedCode mCtrlActivatedCode;

        private CtrlModifyActivateCode mCtrlModifyActivateCode;

        /// <summary>
        /// 0 selects the activation-code manager and model, 1 the cloud ones; only the constructors
        /// set it.
        /// </summary>
        private int activateType;

        /// <summary>
        /// 激活码机制的激活容器
        /// </summary>
        /// <param name="activateModel"></param>
        public CtrlActivateContainer(ActivateModel activateModel)
        {
            InitializeComponent();

            this.Load += CtrlActivateContainer_Load;

            this.ActivateModel = activateModel;
            this.activateType = 0;
        }

        /// <summary>
        /// 云机制的激活容器
        /// </summary>
        /// <param name="activateModel"></param>
        public CtrlActivateContainer(CloudActivateModel activateModel)
        {
            InitializeComponent();

            this.Load += CtrlActivateContainer_Load;

            this.CloudActivateModel = activateModel;
            this.activateType = 1;
        }

        public ActivateModel ActivateModel { get; private set; }

        public CloudActivateModel CloudActivateModel { get; private set; }

        /// <summary>
        /// Only replaces the model and does not redraw the page on screen, though
        /// MCtrlActivatedCode_OnModify and MCtrlSuccess_OnExit read it again.
        /// </summary>
        public void SetActivateModel(ActivateModel model)
        {
            this.ActivateModel = model;
        }

        public void SetCloudActivateModel(CloudActivateModel model)
        {
            this.CloudActivateModel = model;
        }


        private void CtrlActivateContainer_Load(object sender, EventArgs e)
        {
            mBody = new DSkinPanel() { Dock = DockStyle.Fill };
            Controls.Add(mBody);


            string activeCode = getActiveCode();
            // A null date becomes MinValue, which the check below treats as not activated.
            DateTime expirationDate = getExpirationDate().HasValue ? getExpirationDate().Value : DateTime.MinValue;

            this.mCtrlActivatedCode = new CtrlActivatedCode();
            this.mCtrlActivatedCode.OnModify += MCtrlActivatedCode_OnModify;

            this.mCtrlModifyActivateCode = new CtrlModifyActivateCode();
            this.mCtrlModifyActivateCode.OnComfirm += MCtrlModifyActivateCode_OnComfirm;

            this.mCtrlSuccess = new CtrlActivateSuccess();
            this.mCtrlSuccess.OnExit += MCtrlSuccess_OnExit;

            this.mCtrlActivateCodeInput = new CtrlActivateCodeInput();
            this.mCtrlActivateCodeInput.OnActivate += this.OnActivateHandler;

            // Either a blank code or no expiry date sends the user to the input page.
            if (string.IsNullOrWhiteSpace(activeCode) || expirationDate == DateTime.MinValue)
            {
                this.mBody.Controls.Add(this.mCtrlActivateCodeInput);
            }
            else
            {
                this.mBody.Controls.Add(this.mCtrlActivatedCode);
            }

            // The activated-code page is filled even when the input page is shown; a
            // server-validation error message takes the place of the expiry date.
            string error = this.getServerVaild();

            if (string.IsNullOrWhiteSpace(error))
            {
                this.mCtrlActivatedCode.SetContent(activeCode, expirationDate);
            }
            else
            {
                this.mCtrlActivatedCode.SetContent(activeCode, error);
            }
        }

        /// <summary>
        /// Rebuilds the activated-code page from the model reloaded by the last successful
        /// activation, then shows it.
        /// </summary>
        private void MCtrlSuccess_OnExit()
        {
            string activeCode = getActiveCode();
            DateTime expirationDate = getExpirationDate().HasValue ? getExpirationDate().Value : DateTime.MinValue;

            string error = this.getServerVaild();
            if (string.IsNullOrWhiteSpace(error))
            {
                this.mCtrlActivatedCode.SetContent(activeCode, expirationDate);
            }
            else
            {
                this.mCtrlActivatedCode.SetContent(activeCode, error);
            }
            mBody.Controls.Clear();
            mBody.Controls.Add(mCtrlActivatedCode);
        }

        /// <summary>
        /// Raised by the input page from a background task, so each UI change here goes through
        /// Invoke.
        /// </summary>
        private async void OnActivateHandler(string code)
        {
            ServerVerifyResult result = null;
            if (activateType == 0)
            {
                // 激活机制为激活码
                result = await ActivateManager.Instance.Activate(code, "");
            }
            else
            {
                // 激活机制为登录码登录
                result = await CloudActivateManager.Instance.Activate(code, "");
            }

            // Counts as failure if the result reports any error type or is not valid; the fail
            // dialog shows ErrorMsg and the success page is not shown.
            if (result.Type != ServerVerifyResult.ErrorType.None || !result.IsVaild)
            {

                this.Invoke(new Action(() =>
                {
                    FrmActivateFail form = new FrmActivateFail();
                    form.SetError(result.ErrorMsg);
                    form.ShowDialog();
                }));
                return;
            }
            this.Invoke(new Action(() =>
            {
                mBody.Controls.Clear();
                this.mCtrlSuccess.Content = "恭喜您!激活成功!";
                mBody.Controls.Add(mCtrlSuccess);
            }));

            // The model is reloaded after the success page appears; MCtrlSuccess_OnExit depends on
            // this to show the new code and date.
            if (activateType == 0)
            {
                this.ActivateModel = ActivateManager.Instance.GetActivateInfo();
            }
            else if (activateType == 1)
            {
                this.CloudActivateModel = CloudActivateManager.Instance.GetActivateInfo();
            }

            // 激活成功通知
            EventBusManager.Instance.Publish<CloudRoomActivateStatus>(new CloudRoomActivateStatus(), null);
        }

        /// <summary>
        /// Fills the modify page with the current code before showing it.
        /// </summary>
        private void MCtrlActivatedCode_OnModify()
        {
            this.mCtrlModifyActivateCode.SetCode(getActiveCode());
            mBody.Controls.Clear();
            mBody.Controls.Add(this.mCtrlModifyActivateCode);
        }

        /// <summary>
        /// Follows the same flow as OnActivateHandler with different success text; a failure leaves
        /// the modify page on screen.
        /// </summary>
        private async void MCtrlModifyActivateCode_OnComfirm(string code)
        {
            ServerVerifyResult result = null;
            if (activateType == 0)
            {
                // 激活机制为激活码
                result = await ActivateManager.Instance.Activate(code, "");
            }
            else
            {
                // 激活机制为登录码登录
                result = await CloudActivateManager.Instance.Activate(code, "");
            }

            if (result.Type != ServerVerifyResult.ErrorType.None || !result.IsVaild)
            {
                FrmActivateFail form = new FrmActivateFail();
                form.SetError(result.ErrorMsg);
                form.ShowDialog();
                return;
            }
            mBody.Controls.Clear();
            this.mCtrlSuccess.Content = "激活码修改成功！";
            mBody.Controls.Add(mCtrlSuccess);


            if (activateType == 0)
            {
                this.ActivateModel = ActivateManager.Instance.GetActivateInfo();
            }
            else if (activateType == 1)
            {
                this.CloudActivateModel = CloudActivateManager.Instance.GetActivateInfo();
            }

            // 激活成功通知
            EventBusManager.Instance.Publish<CloudRoomActivateStatus>(new CloudRoomActivateStatus(), null);
        }




        /// <summary>
        /// Returns an empty string when the model for the current type is null or activateType is
        /// neither 0 nor 1.
        /// </summary>
        private string getActiveCode()
        {
            if (activateType == 0)
            {
                return this.ActivateModel != null ? this.ActivateModel.ActiveCode : string.Empty;
            }
            else if (activateType == 1)
            {
                return this.CloudActivateModel != null ? this.CloudActivateModel.ActiveCode : string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns DateTime.MinValue in the same missing-model cases, so callers read it as no
        /// expiry.
        /// </summary>
        private DateTime? getExpirationDate()
        {
            if (activateType == 0)
            {
                return this.ActivateModel != null ? this.ActivateModel.ExpirationDate : DateTime.MinValue;
            }
            else if (activateType == 1)
            {
                return this.CloudActivateModel != null ? this.CloudActivateModel.ExpirationDate : DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the stored error message only when the manager has a record that is not valid;
        /// no record, or a valid one, gives an empty string, which callers read as no error.
        /// </summary>
        private string getServerVaild()
        {
            ServerVaildRecordModel result = null;
            if (activateType == 0)
            {
                result = ActivateManager.Instance.GetServerVaild();
            }
            else if (activateType == 1)
            {
                result = CloudActivateManager.Instance.GetServerVaild();
            }
            if (result != null)
            {
                if (!result.IsVaild)
                {
                    return result.ErrorMsg;
                }
            }
            return string.Empty;
        }
    }
}
