using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    /// <summary>
    /// 激活
    /// </summary>
    public class FrmActivateMessageForm : FrmActivateBaseFormClass
    {
        string mMessage;

        string mHeader;

        private IContainer components;

        private Label lbMessage;

        private Label lbHeader;

        public FrmActivateMessageForm(string header, string message)
        {
            InitializeComponent();
            // Held until CreateBodyControl, which runs during Load and copies both texts into the
            // labels.
            this.mMessage = message;
            this.mHeader = header;
            Load += FrmActivateCodeInput_Load;
        }
        private void FrmActivateCodeInput_Load(object sender, EventArgs e)
        {
            Title = ("激活授权"); 
        }
        protected override void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {
                 
              DSkin.Controls.DSkinButton btnOk = new DSkin.Controls.DSkinButton();
            btnOk.IsPureColor = true;
            btnOk.Size = new Size(140, 45);
            btnOk.BaseColor = Color.White;
            btnOk.ButtonBorderColor = Color.FromArgb(70, 115, 178);
            btnOk.ButtonBorderWidth = 1;
            btnOk.Click += BtnOk_Click;
            btnOk.Radius = 40;// (这里为40视为正圈)
            btnOk.ForeColor = Color.FromArgb(70, 115, 178);
            btnOk.TextInnerPadding = new Padding(0, 5, 0, 0);
            btnOk.Font = new Font("微软雅黑", 12.0f); 
            // Centred horizontally, e.g. (426 - 140) / 2 = 143 on a 426-pixel-wide form, with its
            // bottom edge 20 pixels above the body's bottom.
            btnOk.Location = new Point((Width - btnOk.Width) / 2, body.Height - 20 - btnOk.Height);
            btnOk.Text = ("我知道了");
            
            // Both labels are created by InitializeComponent on the form itself, not on the body,
            // at y 70 and 109, inside the area the body covers from y 50.
            lbHeader.Text = this.mHeader;
            lbMessage.Text = this.mMessage;

            body.Controls.Add(btnOk);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        { 
            // DialogResult is set before Close so a ShowDialog caller receives OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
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
            this.lbMessage = new System.Windows.Forms.Label();
            this.lbHeader = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbMessage
            // 
            this.lbMessage.BackColor = System.Drawing.Color.White;
            this.lbMessage.Font = new System.Drawing.Font("宋体", 16F);
            this.lbMessage.ForeColor = System.Drawing.Color.DarkGray;
            this.lbMessage.Location = new System.Drawing.Point(0, 109);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(427, 40);
            this.lbMessage.TabIndex = 7;
            this.lbMessage.Text = "label1";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbHeader
            // 
            this.lbHeader.BackColor = System.Drawing.Color.White;
            this.lbHeader.Font = new System.Drawing.Font("宋体", 18F);
            this.lbHeader.Location = new System.Drawing.Point(0, 70);
            this.lbHeader.Name = "lbHeader";
            this.lbHeader.Size = new System.Drawing.Size(427, 30);
            this.lbHeader.TabIndex = 6;
            this.lbHeader.Text = "label1";
            this.lbHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FrmActivateMessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(426, 244);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.lbHeader);
            this.Name = "FrmActivateMessageForm";
            this.Text = "FrmActivateCodeInput";
            this.ResumeLayout(false);
        }
    }
}
