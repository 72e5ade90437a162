/*
 * Shows an activation-code entry panel and sends the typed code to whoever subscribes to
 * OnActivate. On Load it builds a text box and a rounded button, both centred in a fixed 426x194
 * area, and recolours the button as the text changes. A click either shows a modal message for
 * blank input, or disables the button, runs OnActivate on a background task and re-enables the
 * button on the UI thread. It also handles SchoolCodeInput events from the event bus. It brings
 * the parent form forward, reads the typed code on the UI thread and, when both that code and the
 * event's SchoolCode are non-blank, runs OnActivate on the UI thread.
 */
using DSkin.Controls;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.Common.Helper;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlActivateCodeInput : DSkinUserControl, EventBus.IEventHandler<SchoolCodeInput>
    {
        private DSkinButton btnActivate;
        private InputTextbox inputTextbox;
        public event Action<string> OnActivate;
        /// <summary>
        /// The size is fixed here, but the child controls are created only in the Load handler, so
        /// btnActivate and inputTextbox are null until Load has run.
        /// </summary>
        public CtrlActivateCodeInput()
        {
            InitializeComponent();
            Width = 426;
            Height = 194;
            BackColor = Color.White;
            Load += CtrlActivateCodeInput_Load;
        }
        private void CtrlActivateCodeInput_Load(object sender, EventArgs e)
        {
            inputTextbox = new InputTextbox();
            // The handler can fire before btnActivate exists, which is why
            // InputTextbox_TextChanged returns early while the button is null.
            inputTextbox.TextChanged += InputTextbox_TextChanged;
            inputTextbox.Size = new Size(380, 48);
            // With the fixed width this centres the box: (426 - 380) / 2 = 23.
            inputTextbox.Location = new Point((Width - inputTextbox.Width) / 2, 36);
            Controls.Add(inputTextbox);

            btnActivate = CreateDSkinButton("立即激活");
            // (426 - 170) / 2 = 128, so the button is centred under the text box.
            btnActivate.Location = new Point((Width - btnActivate.Width) / 2, 119);
            btnActivate.Click += BtnActivate_Click;
            // Called once the button exists so that it starts with the colour for an empty box.
            InputTextbox_TextChanged();

            Controls.Add(btnActivate);
        }
        private DSkinButton CreateDSkinButton(string text)
        {
            var button = new DSkinButton
            {
                BackColor = Color.Transparent,
                Text = text,
                IsPureColor = true,
                Width = 170,
                Height = 45,
            };
            // The corner radius is tied to the button height, 45, so the ends come out rounded.
            button.Radius = button.Height;
            button.ForeColor = Color.White;
            button.ShowButtonBorder = false;
            button.TextInnerPadding = new Padding(0, 2, 0, 0);
            button.Font = new Font("微软雅黑", 13f);
            return button;
        }
        private void BtnActivate_Click(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty; the dialog is modal, and OnActivate is not
            // raised.
            if (string.IsNullOrWhiteSpace(inputTextbox.Content))
            {
                var frmActivateMessageForm = new FrmActivateMessageForm("未输入激活码", "请输入正确的激活码");
                frmActivateMessageForm.ShowDialog();
                return;
            }

            if (OnActivate != null)
            {
                // The button is disabled before the task starts so further clicks cannot begin a
                // second activation while one is running.
                SetActivateEnabled(false);
                Task.Factory.StartNew(() =>
                {
                    // The subscribers run on a thread-pool thread, so any of them that touches
                    // controls has to marshal to the UI thread itself.
                    OnActivate(inputTextbox.Content);
                    // Enabled and BaseColor are set back on the UI thread through Invoke, after
                    // OnActivate has returned.
                    Invoke(new Action(() =>
                    {
                        SetActivateEnabled(true);
                    }));
                });
            }
        }
        private void BtnTrial_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Uses the same two colours as SetActivateEnabled: the paler one for empty input and the
        /// stronger one otherwise.
        /// </summary>
        private void InputTextbox_TextChanged()
        {
            if (btnActivate == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(inputTextbox.Content))
            {
                btnActivate.BaseColor = Color.FromArgb(131, 203, 255);
                return;
            }
            btnActivate.BaseColor = Color.FromArgb(82, 167, 251);
        }
        /// <summary>
        /// 设置激活按钮是否可用
        /// </summary>
        /// <param name="enabled"></param>
        public void SetActivateEnabled(bool enabled)
        {
            // The colour always changes together with Enabled, using the same pair as the
            // text-changed handler.
            if (enabled)
            {
                btnActivate.BaseColor = Color.FromArgb(82, 167, 251);
            }
            else
            {
                btnActivate.BaseColor = Color.FromArgb(131, 203, 255);
            }
            btnActivate.Enabled = enabled;
        }

        public SchoolCodeInput EventHandle(SchoolCodeInput evt)
        {
            string code = string.Empty;
            //启动时可能会被其他窗口覆盖,这里校验一下,保持自己的窗口为活跃窗口
            if (ParentForm != null)
            {
                Invoke(new Action(() =>
                {
                    ParentForm.Activate();
                }));
            }

            // Invoke blocks until the delegate has run, so code holds the box content before the
            // checks below.
            Invoke(new Action(() =>
            {
                code = inputTextbox.Content;
            }));

            if (string.IsNullOrWhiteSpace(code))
            {
                return evt;
            }

            // The event's SchoolCode only gates the call; the value passed on is the text typed in
            // the box.
            if (string.IsNullOrWhiteSpace(evt.SchoolCode))
            {
                return evt;
            }

            if (OnActivate != null)
            {
                // Unlike the click path, this runs the subscribers synchronously on the UI thread
                // and leaves the button enabled.
                Invoke(new Action(() =>
                {
                    OnActivate(code);
                }));
            }
            // Every path returns the event object unchanged.
            return evt;
        }
    }
}
