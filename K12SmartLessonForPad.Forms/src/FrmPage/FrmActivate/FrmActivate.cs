/*
 * Builds the activation window: the CreateBodyControl override creates one container for the
 * software activation model and one for the cloud model, then fills the body with a tab control.
 * Tab changes go through TabControl_onTabChanged, which records the chosen tab in activeType and
 * shows the matching container in the tab's content panel. The window title is set on load.
 */
using K12SmartLessonForPad.Data.Dto;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public class FrmActivate : FrmActivateBaseFormClass
    {
        public FrmActivate()
        {
            InitializeComponent();
            this.Load += FrmActivate_Load;
            this.FormClosing += FrmActivate_FormClosing;
        }

        private void FrmActivate_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void FrmActivate_Load(object sender, EventArgs e)
        {
            Title = "激活授权";
        }

        DSkin.Controls.DSkinPanel mBody;
        CtrlActivateContainer softwareContainer;
        CtrlActivateContainer cloudContainer;
        /// <summary>
        /// Starts at the enum's zero value, so that tab is shown first unless a change arrived
        /// earlier.
        /// </summary>
        CtrlActivateTabControl.ActivateTabType activeType;
        protected override void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {
            base.CreateBodyControl(body);
            
            softwareContainer = new CtrlActivateContainer(ActivateModel) { Dock = DockStyle.Fill };
            cloudContainer = new CtrlActivateContainer(CloudActivateModel) { Dock = DockStyle.Fill };

            var tab = new CtrlActivateTabControl() { Dock = DockStyle.Fill };
            tab.OnTabChanged += TabControl_onTabChanged;
            body.Controls.Add(tab);
            mBody = tab.ContentPanel;

            // Shows the initial container, since no tab event has fired for the current selection
            // yet.
            TabControl_onTabChanged(activeType);
        }

        private void TabControl_onTabChanged(CtrlActivateTabControl.ActivateTabType obj)
        {
            activeType = obj;
            // A change before the body exists is only recorded; CreateBodyControl applies it
            // later.
            if (mBody == null)
                return;
            // Clear detaches without disposing, so each reused container keeps its state across
            // tab switches.
            mBody.Controls.Clear();
            if(obj==CtrlActivateTabControl.ActivateTabType.Software)
            {
                mBody.Controls.Add(softwareContainer);
            }
            else
            {
                mBody.Controls.Add(cloudContainer);
            }
        }

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmActivate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 294);
            this.Name = "FrmActivate";
            this.Text = "FrmActivate";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
