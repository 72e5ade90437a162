/*
 * Displays a classroom's number with a green dot and an optional red error, and under them a line
 * with the school name and the classroom name. The labels are built in Load, which also starts
 * RefreshRoomInfo, and SizeChanged re-centres them. RefreshRoomInfo asks the cloud service for the
 * classroom's school name and stores it in the registration store. When the request returns
 * nothing, it falls back to the cached name, then to the stored registration. SetContent swaps in
 * a new model and error message.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using System;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;



namespace K12SmartLessonForPad.Forms.UserControls
{
    public partial class CloudRoomInfo : DSkinUserControl
    {
        private CloudActivateModel model;
        private string errorMsg;
        private DSkinLabel icon;
        private DSkinLabel header;
        private DSkinLabel content;
        private DSkinLabel error;


        public CloudRoomInfo(CloudActivateModel model, string errorMsg)
        {
            InitializeComponent();

            this.BackColor = Color.Transparent;

            this.model = model;
            this.errorMsg = errorMsg;

            // This is a starting height. Load replaces it with the header height plus the content
            // height plus a 5-pixel gap.
            this.Height = 45;
            this.Load += CloudRoomInfo_Load;
            this.SizeChanged += this.CloudRoomInfo_SizeChanged;
        }

        void CloudRoomInfo_SizeChanged(object sender, EventArgs e)
        {
            // The header is placed first because the icon and the error are positioned relative to
            // its location.
            if (header != null)
            {
                header.Location = new Point((this.Width - header.Width) / 2, 0);
            }

            if (icon != null)
            {
                // The icon sits 5 pixels to the left of the header, centred vertically on the
                // header's height.
                icon.Location = new Point(header.Location.X - icon.Width - 5, (header.Height - icon.Height) / 2);
            }

            if (content != null)
            {
                content.Location = new Point((this.Width - content.Width) / 2, header.Location.Y + header.Height + 5);
            }

            if (error != null)
            {
                error.Location = new Point(header.Location.X + header.Width, 0);
            }
        }

        async void CloudRoomInfo_Load(object sender, EventArgs e)
        {
            this.RefreshRoomInfo();

            //icon
            icon = new DSkinLabel();
            icon.Text = "●";
            icon.ForeColor = Color.Lime;
            icon.Font = new Font("微软雅黑", 12);

            //header
            header = new DSkinLabel();
            header.Text = "编号:" + model.ClassRoomID;
            header.Font = new Font("微软雅黑", 11);
            header.ForeColor = Color.White;

            //error
            error = new DSkinLabel();
            // When the message is blank, the error label keeps no text.
            if(!string.IsNullOrWhiteSpace(this.errorMsg))
                error.Text = "(" + this.errorMsg + ")";
            error.Font = new Font("微软雅黑", 11);
            error.ForeColor = Color.Red;

            //content
            content = new DSkinLabel();
            content.Font = new Font("微软雅黑", 11);
            content.ForeColor = Color.White;

            this.Controls.Add(error);
            this.Controls.Add(icon);
            this.Controls.Add(header);
            this.Controls.Add(content);

            // The content label is still empty at this point. Its final text arrives from
            // RefreshRoomInfo, which re-centres it.
            this.Height = header.Height + content.Height + 5;

            header.Location = new Point((this.Width - header.Width) / 2, 0);
            icon.Location = new Point(header.Location.X - icon.Width - 5, (header.Height - icon.Height) / 2);
            error.Location = new Point(header.Location.X + header.Width, 0);
            content.Location = new Point((this.Width - content.Width) / 2, header.Location.Y + header.Height + 5);
        }

        /// <summary>
        /// This needs Load to have run, because the labels are null before then. Only the texts
        /// change here; the positions stay until the next size change, and the content line stays
        /// until RefreshRoomInfo runs again.
        /// </summary>
        public void SetContent(CloudActivateModel model, string errorMsg)
        {
            this.model = model;
            this.errorMsg = errorMsg;


            header.Text = "编号:" + model.ClassRoomID;
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                error.Text = "(" + errorMsg + ")";
            }
            else
            {
                error.Text = string.Empty;
            }
        }

        public async void RefreshRoomInfo()
        {
            string schoolName = CacheDataFactory.SchoolName;

            // The classroom number from the current model is the key sent to the cloud service.
            var result = await CloudActivateManager.Instance.RequestClassroomInfo(this.model.ClassRoomID);
            // A returned name wins and is also written to the registration store. Otherwise the
            // cached name is kept, and the stored registration is read only when the cached name
            // is blank.
            if (result != null && result.data != null)
            {
                schoolName = result.data.SchoolName;
                ActivateManager.Instance.WriteRegisterSchoolName(schoolName);
            }
            else
            {
                if (string.IsNullOrWhiteSpace(schoolName))
                {
                    schoolName = ActivateManager.Instance.GetRegisterSchoolName();
                }
            }



            // The content width can change with the new text, so the label is centred again on the
            // same rule used in Load.
            content.Text = schoolName + " " + model.ClassRoomName;
            content.Location = new Point((this.Width - content.Width) / 2, header.Location.Y + header.Height + 5);
        }
    }
}
