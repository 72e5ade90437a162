namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    partial class FrmActivateMessageForm
    {
        private System.ComponentModel.IContainer components = null;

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

        private System.Windows.Forms.Label lbMessage;
        private System.Windows.Forms.Label lbHeader;
    }
}
