/*
 * Hosts the activation code entry dialog. When the base form builds the body, the code input
 * control is added and registered on the event bus for SchoolCodeInput messages, and a success
 * panel is prepared but not yet shown. The input control's OnActivate starts an asynchronous
 * server check. A failure opens a separate modal error form, while success swaps the body to the
 * success panel, whose acknowledge button closes this form. Closing unregisters the input control
 * from the bus if it was created.
 */
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class FrmActivateCodeInput : FrmActivateBaseFormClass
    {
        private DSkin.Controls.DSkinPanel mBody;

        CtrlActivateCodeInput mCtrlActivateCodeInput = null;
        public FrmActivateCodeInput()
        {
            InitializeComponent();
           
            this.Load += FrmActivateCodeInput_Load;
            this.FormClosed += FrmActivateCodeInput_FormClosed;
        }

        private void FrmActivateCodeInput_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (mCtrlActivateCodeInput != null)
            {
                // Pairs with the Subscribe in CreateBodyControl; the null check covers a form
                // closed before its body was built.
                EventBus.EventBusManager.Instance.Unsubscribe<Models.SchoolCodeInput>(mCtrlActivateCodeInput);
            }
        }

        private void FrmActivateCodeInput_Load(object sender, EventArgs e)
        {
            this.Title = "激活授权";
        }

        protected override void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {
            // Created in advance so the success branch only has to swap controls.
            mCtrlSuccess = new CtrlActivateSuccess();
            mCtrlSuccess.OnExit += MCtrlSuccess_OnExit;

            mCtrlActivateCodeInput = new CtrlActivateCodeInput();
            mCtrlActivateCodeInput.OnActivate += OnActivateHandler;
            EventBus.EventBusManager.Instance.Subscribe<Models.SchoolCodeInput>(mCtrlActivateCodeInput);
            mBody = body;
            mBody.Controls.Add(mCtrlActivateCodeInput);
        }
       
        private void MCtrlSuccess_OnExit()
        {
            this.Close();
        }

        CtrlActivateSuccess mCtrlSuccess = null;
        /// <summary>
        /// Declared async void because it is an event handler; Invoke runs the UI work on the
        /// form's thread.
        /// </summary>
        private async void OnActivateHandler(string code)
        {
            Models.ServerVerifyResult result = await ActivateManager.Instance.Activate(code, "");
            // Anything other than Type None with IsVaild true counts as failure; the
            // server's ErrorMsg is shown modally and the input stays so the user can try again.
            if (result.Type != Models.ServerVerifyResult.ErrorType.None || !result.IsVaild)
            {
                this.Invoke(new Action(() =>
                {
                    FrmActivateFail frm = new FrmActivateFail();
                    frm.SetError(result.ErrorMsg);
                    frm.ShowDialog();
                    return;
                }));
                
            }else
            {
                this.Invoke(new Action(() =>
                {
                    // Clear detaches the input control without disposing it, and the control stays
                    // subscribed to the bus until the form closes.
                    mBody.Controls.Clear();
                    mCtrlSuccess.Content = "恭喜您!激活成功!";
                    mBody.Controls.Add(mCtrlSuccess);
                }));
            }
        }
    }
}
