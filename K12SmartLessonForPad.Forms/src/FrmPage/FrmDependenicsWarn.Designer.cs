namespace K12SmartLessonForPad.Forms.FrmPage
{
    partial class FrmDependenicsWarn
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDependenicsWarn));
            this.dSkinPanel1 = new DSkin.Controls.DSkinPanel();
            this.lbContent = new System.Windows.Forms.Label();
            this.pb_confirm = new System.Windows.Forms.PictureBox();
            this.lbHeader = new System.Windows.Forms.Label();
            this.pb_close = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.复制ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dSkinPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_confirm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_close)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dSkinPanel1
            // 
            this.dSkinPanel1.BackColor = System.Drawing.Color.White;
            this.dSkinPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dSkinPanel1.Controls.Add(this.lbContent);
            this.dSkinPanel1.Location = new System.Drawing.Point(0, 50);
            this.dSkinPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.dSkinPanel1.Name = "dSkinPanel1";
            this.dSkinPanel1.RightBottom = ((System.Drawing.Image)(resources.GetObject("dSkinPanel1.RightBottom")));
            this.dSkinPanel1.Size = new System.Drawing.Size(350, 200);
            this.dSkinPanel1.TabIndex = 1;
            this.dSkinPanel1.Text = "dSkinPanel1";
            // 
            // lbContent
            // 
            this.lbContent.Font = new System.Drawing.Font("宋体", 14F);
            this.lbContent.ForeColor = System.Drawing.Color.Black;
            this.lbContent.Location = new System.Drawing.Point(20, 13);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new System.Drawing.Size(314, 88);
            this.lbContent.TabIndex = 3;
            this.lbContent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pb_confirm
            // 
            this.pb_confirm.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.queding;
            this.pb_confirm.Location = new System.Drawing.Point(91, 71);
            this.pb_confirm.Name = "pb_confirm";
            this.pb_confirm.Size = new System.Drawing.Size(200, 39);
            this.pb_confirm.TabIndex = 0;
            this.pb_confirm.TabStop = false;
            this.pb_confirm.Click += new System.EventHandler(this.pb_confirm_Click);
            // 
            // lbHeader
            // 
            this.lbHeader.Font = new System.Drawing.Font("微软雅黑", 13.5F);
            this.lbHeader.ForeColor = System.Drawing.Color.White;
            this.lbHeader.Location = new System.Drawing.Point(25, 8);
            this.lbHeader.Name = "lbHeader";
            this.lbHeader.Size = new System.Drawing.Size(288, 30);
            this.lbHeader.TabIndex = 4;
            this.lbHeader.Text = "提示";
            this.lbHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pb_close
            // 
            this.pb_close.Image = global::K12SmartLessonForPad.Forms.Properties.Resources.close;
            this.pb_close.Location = new System.Drawing.Point(324, 14);
            this.pb_close.Name = "pb_close";
            this.pb_close.Size = new System.Drawing.Size(19, 19);
            this.pb_close.TabIndex = 5;
            this.pb_close.TabStop = false;
            this.pb_close.Click += new System.EventHandler(this.Pb_close_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.复制ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(101, 26);
            // 
            // 复制ToolStripMenuItem
            // 
            this.复制ToolStripMenuItem.Name = "复制ToolStripMenuItem";
            this.复制ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.复制ToolStripMenuItem.Text = "复制";
            this.复制ToolStripMenuItem.Click += new System.EventHandler(this.复制ToolStripMenuItem_Click);
            // 
            // FrmDependenicsWarn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(82, 167, 251);
            this.BorderWidth = 0;
            this.ClientSize = new System.Drawing.Size(350, 250);
            this.Controls.Add(this.lbHeader);
            this.Controls.Add(this.pb_close);
            this.Controls.Add(this.dSkinPanel1);
            this.DrawIcon = false;
            this.MaximizeBox = false;
            this.Name = "FrmDependenicsWarn";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.RoundStyle = DSkin.Common.RoundStyle.None;
            this.ShadowWidth = 1;
            this.ShowSystemButtons = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "";
            this.dSkinPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb_confirm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_close)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DSkin.Controls.DSkinPanel dSkinPanel1;
        private System.Windows.Forms.PictureBox pb_confirm;
        private System.Windows.Forms.Label lbHeader;
        private System.Windows.Forms.PictureBox pb_close;
        private System.Windows.Forms.Label lbContent;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 复制ToolStripMenuItem;
    }
}
