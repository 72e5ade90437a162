/*
 * Trial-version dialog that reuses the activation base form with an orange-yellow header and shows
 * a trial code input control in the body. A success control is also created and wired to close the
 * form when it exits.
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
    public class FrmTrial : FrmActivateBaseFormClass
    {
        DSkin.Controls.DSkinPanel mBody;

        CtrlActivateSuccess mCtrlActivateSuccess;

        CtrlTrialCodeInput mCtrlTrialCodeInput;

        private IContainer components;

        public FrmTrial()
        {
            InitializeComponent();
            Load += FrmTrial_Load;
        }

        private void FrmTrial_Load(object sender, EventArgs e)
        {
            // Assigned after the base Load handler, so it updates the header label already in
            // place.
            Title = ("试用版");
        }

        protected override void CreateHeaderControl(DSkin.Controls.DSkinPanel header)
        {
            // The base must run first because it replaces headerLabel; recolouring before that
            // would change a label that is then discarded.
            base.CreateHeaderControl(header);
            header.BackColor = Color.FromArgb(254, 196, 96);
            headerLabel.ForeColor = Color.White;

        }

        protected override void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {
            // Created and wired to close the form, but only the code input control is placed into
            // the body.
            mCtrlActivateSuccess = new CtrlActivateSuccess();
            mCtrlActivateSuccess.OnExit += MCtrlActivateSuccess_OnExit;

            mCtrlTrialCodeInput = new CtrlTrialCodeInput();
            mCtrlTrialCodeInput.OnActivate += MCtrlTrialCodeInput_OnActivate;
            mBody = body;
            mBody.Controls.Add(mCtrlTrialCodeInput);
        }

        private void MCtrlActivateSuccess_OnExit()
        {
            this.Close();
        }


        private async void MCtrlTrialCodeInput_OnActivate(string code)
        {
 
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
            this.Text = "FrmTrial";
        }
    }
}
