/*
 * Trial-edition window built on the activation base form. It recolours the header and fills the
 * body with a trial code input. A success control is also prepared, and its exit closes the
 * window.
 */
using DSkin.Controls;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public class FrmTrial : FrmActivateBaseFormClass
    {
        private DSkin.Controls.DSkinPanel mBody;
        private CtrlActivateSuccess mCtrlActivateSuccess;
        private CtrlTrialCodeInput mCtrlTrialCodeInput;
        private System.ComponentModel.IContainer components;

        public FrmTrial()
        {
            this.InitializeComponent();

            this.Load += FrmTrial_Load;
        }

        private void FrmTrial_Load(object sender, EventArgs e)
        {
            this.Title = "试用版";
        }

        /// <summary>
        /// Runs the base header setup first, then sets the header to orange (254, 196, 96) with
        /// white label text.
        /// </summary>
        protected override void CreateHeaderControl(DSkinPanel header)
        {
            base.CreateHeaderControl(header);
            header.BackColor = Color.FromArgb(254, 196, 96);
            this.headerLabel.ForeColor = Color.White;
        }

        /// <summary>
        /// Only the input control is added to the panel; the success control is created and wired
        /// but not shown.
        /// </summary>
        protected override void CreateBodyControl(DSkinPanel body)
        {
            this.mCtrlActivateSuccess = new CtrlActivateSuccess();
            this.mCtrlActivateSuccess.OnExit += MCtrlActivateSuccess_OnExit;
            this.mCtrlTrialCodeInput = new CtrlTrialCodeInput();
            this.mCtrlTrialCodeInput.OnActivate += MCtrlTrialCodeInput_OnActivate;
            
            this.mBody = body;
            this.mBody.Controls.Add(this.mCtrlTrialCodeInput);
        }

        /// <summary>
        /// Closes the trial window when the success control reports exit.
        /// </summary>
        private void MCtrlActivateSuccess_OnExit()
        {
            this.Close();
        }

        private async void MCtrlTrialCodeInput_OnActivate(string code)
        {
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
            this.Text = "FrmTrial";
        }
    }
}
