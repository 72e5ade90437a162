/*
 * A white 426×244 user control with a code text box and a pill-shaped activate button, both built
 * on Load rather than in the constructor. Pressing the button checks the text, disables the button
 * and raises OnActivate on a background task, then re-enables the button on the UI thread. Text
 * changes recolour the button. As an event-bus handler for SchoolCodeInput, it brings its form
 * forward and raises OnActivate with the typed code when both that code and the event's SchoolCode
 * are non-blank.
 */
using DSkin.Controls;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public partial class CtrlActivateCodeInput : DSkinUserControl, EventBus.IEventHandler<Models.SchoolCodeInput>
    {
        private DSkinButton btnActivate;

        private InputTextbox inputTextbox;

        /// <summary>
        /// Receives the typed code; the button raises it from a thread-pool task and EventHandle
        /// raises it through Invoke.
        /// </summary>
        public event Action<string> OnActivate;

        public CtrlActivateCodeInput()
        {
            this.InitializeComponent();
            Width = 426; Height = 244;
            this.BackColor = Color.White;

            this.Load += CtrlActivateCodeInput_Load;
        }

        private void CtrlActivateCodeInput_Load(object sender, EventArgs e)
        {
            inputTextbox = new InputTextbox();
            inputTextbox.TextChanged += InputTextbox_TextChanged;
            inputTextbox.Size = new Size(380, 48);
            // Centres the box horizontally: with the 426 width set in the constructor, x = (426 -
            // 380) / 2 = 23.
            inputTextbox.Location = new Point((Width - inputTextbox.Width) / 2, 36);
            Controls.Add(inputTextbox);


            btnActivate = CreateDSkinButton("立即激活");
            btnActivate.Location = new Point((Width - btnActivate.Width) / 2, 119);
            btnActivate.Click += BtnActivate_Click;
            // Runs once the button exists so its first colour matches the text; any earlier
            // TextChanged returned early on the null check.
            this.InputTextbox_TextChanged();
            Controls.Add(btnActivate);
        }

        private DSkinButton CreateDSkinButton(string text)
        {
            DSkinButton skinbutton = new DSkinButton()
            {
                BackColor = Color.Transparent,
                Text = text,
                IsPureColor = true,
                Width = 170,
                Height = 45
            };

            ////初始化按钮属性
            skinbutton.Radius = skinbutton.Height;
            skinbutton.ForeColor = System.Drawing.Color.White;
            skinbutton.ShowButtonBorder = false;
            skinbutton.TextInnerPadding = new Padding(0, 2, 0, 0);
            // Font size is 1.3 × 10 = 13 points.
            skinbutton.Font = new Font("微软雅黑", 1.3f * 10F);

            return skinbutton;
        }

        private void BtnActivate_Click(object sender, EventArgs e)
        {
            // Blank or whitespace-only input shows a message dialog, and OnActivate is not raised.
            if (string.IsNullOrWhiteSpace(this.inputTextbox.Content))
            {
                FrmActivateMessageForm messageForm = new FrmActivateMessageForm("未输入激活码", "请输入正确的激活码");
                messageForm.ShowDialog();
                return;
            }
            if (OnActivate != null)
            {
                this.SetActivateEnabled(false);

                // The subscriber runs off the UI thread, so the re-enable is sent back with Invoke
                // after it returns.
                Task.Factory.StartNew(() =>
                {
                    this.OnActivate.Invoke(this.inputTextbox.Content);
                    this.Invoke(new Action(() =>
                    {
                        this.SetActivateEnabled(true);
                    }));
                });
            }
        }

        private void BtnTrial_Click(object sender, EventArgs e)
        {

        }

        private void InputTextbox_TextChanged()
        {
            if (btnActivate == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(this.inputTextbox.Content))
            {
                // The pale shade shows while the box is blank and the full shade once it holds
                // text, the same pair SetActivateEnabled uses.
                btnActivate.BaseColor = Color.FromArgb(131, 203, 255);
            }
            else
            {
                btnActivate.BaseColor = Color.FromArgb(82, 167, 251);
            }
        }

        public void SetActivateEnabled(bool enabled)
        {
            if (!enabled)
            {
                btnActivate.BaseColor = Color.FromArgb(131, 203, 255);
            }
            else
            {
                btnActivate.BaseColor = Color.FromArgb(82, 167, 251);
            }
            this.btnActivate.Enabled = enabled;
        }

        /// <summary>
        /// Returns evt unchanged on every path; activation uses the typed code, and evt.SchoolCode
        /// only has to be non-blank.
        /// </summary>
        public Models.SchoolCodeInput EventHandle(Models.SchoolCodeInput evt)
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

            // The text box is read through Invoke so the read happens on the UI thread.
            Invoke(new Action(() =>
            {
                code = inputTextbox.Content;
            }));

            if (string.IsNullOrWhiteSpace(code))
            {
                return evt;
            }

            if (string.IsNullOrWhiteSpace(evt.SchoolCode))
            {
                return evt;
            }

            if (OnActivate != null)
            {
                Invoke(new Action(() =>
                {
                    OnActivate(code);
                }));
            }
            return evt;
        }
    }
}
