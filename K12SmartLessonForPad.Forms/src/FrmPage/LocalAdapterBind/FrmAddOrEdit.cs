/*
 * A borderless dialog that adds or edits one entry pairing a number with a six-character S/N,
 * checked against a list the caller passes in. Both constructors keep that list. The two-argument
 * constructor also keeps the model being edited and its original SN. All visible controls are
 * built in code when the form loads, so the text boxes and error label are null until then. Saving
 * either appends a new model to the caller's list or changes the edited model in place, then
 * closes with DialogResult.OK so the caller can read Data.
 */
using DSkin.Forms;
using K12AdapterLibrary.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.LocalAdapterBind
{
    public partial class FrmAddOrEdit : DSkinForm
    {
        /// <summary>
        /// Held by reference, not copied: a successful add goes straight into the caller's list,
        /// and the list also feeds the duplicate and sequence checks.
        /// </summary>
        private List<LocalAdapterBindModel> _items;
        /// <summary>
        /// Null selects add mode and non-null selects edit mode; after a successful add it holds
        /// the new model so Data can return it.
        /// </summary>
        private LocalAdapterBindModel _editModel;
        private DSkin.Controls.DSkinTextBox tbCode;
        private DSkin.Controls.DSkinTextBox tbSn;
        private DSkin.Controls.DSkinLabel errorText;
        /// <summary>
        /// The size is fixed here, before Load, because the layout methods place controls from
        /// Width (540).
        /// </summary>
        public FrmAddOrEdit(List<LocalAdapterBindModel> items)
        {
            InitializeComponent();
            Width = 540;
            Height = 328;
            _items = items;
            // The views are built on Load rather than here, after the size has been set.
            Load += FrmAddOrEdit_Load;
            this.ShowShadow = true;
            this.BackColor = System.Drawing.Color.FromArgb(246, 246, 246);
        }

        /// <summary>
        /// The original SN is recorded so that saving an edit may keep the same SN without tripping
        /// the duplicate check.
        /// </summary>
        public FrmAddOrEdit(List<LocalAdapterBindModel> items, LocalAdapterBindModel editModel) : this(items) {
            _oldEditText = editModel.SN;
            _editModel = editModel;
        }

        /// <summary>
        /// The order matters: CreateContent assigns tbSn before the Focus call, and the error label
        /// is created before any save can call SetError.
        /// </summary>
        private void FrmAddOrEdit_Load(object sender, System.EventArgs e)
        {
            CreateHeader();
            CreateContent();
            CreateErrorText();
            if (_editModel != null) {
                tbSn.Focus();
            }
        }

        #region [=====属性=====]
        /// <summary>
        /// This is null after Cancel in add mode; it is meaningful once the dialog returns
        /// DialogResult.OK.
        /// </summary>
        public LocalAdapterBindModel Data {
            get { return _editModel; }
        }

        #endregion

        #region [=====创建视图=====]
        /// <summary>
        /// 创建Header
        /// </summary>
        private void CreateHeader()
        {
            // The header fills y 0–50; the content panels start at y 50 just below it.
            var header = new DSkin.Controls.DSkinPanel();
            header.BackColor = System.Drawing.Color.FromArgb(98, 180, 251);
            header.Height = 50;
            header.Width = Width;
            //取消
            var leftBtn = new DSkin.Controls.DSkinLabel();
            leftBtn.Text = "取消";
            leftBtn.Font = new System.Drawing.Font("微软雅黑", 10.5f);
            leftBtn.Location = new System.Drawing.Point(20, 0);
            leftBtn.Height = header.Height;
            leftBtn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            leftBtn.ForeColor = System.Drawing.Color.White;
            leftBtn.MouseClick += LbCancel_MouseClick;
            header.Controls.Add(leftBtn);
            //保存
            var rightBtn = new DSkin.Controls.DSkinLabel();
            rightBtn.Text = "保存";
            rightBtn.Font = new System.Drawing.Font("微软雅黑", 10.5f);
            rightBtn.Height = header.Height;
            rightBtn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            rightBtn.ForeColor = System.Drawing.Color.White;
            // With Width 540, the save label sits at x 490, near the right edge.
            rightBtn.Location = new System.Drawing.Point(Width - 50, 0);
            rightBtn.MouseClick += LbSave_MouseClick;
            header.Controls.Add(rightBtn);
            //title
            var title = new DSkin.Controls.DSkinLabel();
            if (_editModel != null)
            {
                title.Text = "编辑";
            }
            else
            {
                title.Text = "新增";
            }
            title.Font = new System.Drawing.Font("微软雅黑", 13.5f);
            title.Width = header.Width;
            title.Height = header.Height;
            title.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            title.ForeColor = System.Drawing.Color.White;
            header.Controls.Add(title);

            Controls.Add(header);
        }

        /// <summary>
        /// 创建Content
        /// </summary>
        private void CreateContent() {

            //编号/学号
            var panel1 = new DSkin.Controls.DSkinPanel
            {
                Width = Width,
                Height = 64,
                Location = new System.Drawing.Point(0, 50),
                BackColor = System.Drawing.Color.White
            };
            var text1 = new DSkin.Controls.DSkinLabel
            {
                Text = "编号/学号",
                ForeColor = System.Drawing.Color.FromArgb(51, 51, 51),
                Font = new System.Drawing.Font("微软雅黑", 10.5f),
                Location = new System.Drawing.Point(20, 23)
            };
            panel1.Controls.Add(text1);
            tbCode = new DSkin.Controls.DSkinTextBox();
            // The number field is pre-filled only in edit mode.
            if (_editModel != null) tbCode.Text = _editModel.Number.ToString();
            tbCode.TextAlign = HorizontalAlignment.Right;
            tbCode.ShortcutsEnabled = false;
            tbCode.Width = 100;
            tbCode.Font = new System.Drawing.Font("微软雅黑", 10.5f);
            tbCode.Height = 30;
            tbCode.BorderStyle = BorderStyle.None;
            tbCode.GotFocus += TbCode_GotFocus;
            panel1.Controls.Add(tbCode);
            // The location is set after the width so the box ends 20px from the right edge: 540 -
            // 100 - 20 = 420.
            tbCode.Location = new System.Drawing.Point(Width - tbCode.Width-20, 23);
            // In edit mode the number box is locked, so saving parses back the unchanged original
            // number.
            if (_editModel != null)
            {
                tbCode.ReadOnly = true;
                tbCode.Enabled = false;
                tbCode.BackColor = panel1.BackColor;
                tbCode.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            }
            //分割线
            var sep = new DSkin.Controls.DSkinPanel
            {
                Width = Width,
                Height = 1,
                BackColor = System.Drawing.Color.Gray,
                Location = new System.Drawing.Point(0, 114),
            };
            //S/N
            var panel2 = new DSkin.Controls.DSkinPanel
            {
                Width = Width,
                Height = 64,
                Location = new System.Drawing.Point(0, 115),
                BackColor = System.Drawing.Color.White
            };
            var text2 = new DSkin.Controls.DSkinLabel
            {
                Text = "S/N",
                ForeColor = System.Drawing.Color.FromArgb(51, 51, 51),
                Font = new System.Drawing.Font("微软雅黑", 10.5f),
                Location = new System.Drawing.Point(20, 23)
            };
            panel2.Controls.Add(text2);
            tbSn = new DSkin.Controls.DSkinTextBox();
            if (_editModel != null) tbSn.Text = _editModel.SN;
            tbSn.TextAlign = HorizontalAlignment.Right;
            tbSn.ShortcutsEnabled = false;
            tbSn.Width = 100;
            tbSn.Font = new System.Drawing.Font("微软雅黑", 10.5f);
            tbSn.Height = 30;
            tbSn.BorderStyle = BorderStyle.None;
            // The S/N box shares the same focus handler.
            tbSn.GotFocus += TbCode_GotFocus;
            panel2.Controls.Add(tbSn);
            tbSn.Location = new System.Drawing.Point(Width - tbSn.Width-20, 23);


            // The stacked layout is panel1 at y 50–114, a 1px separator at 114, then panel2 at
            // 115–179; the error label sits below at y 185.
            Controls.Add(panel1);
            Controls.Add(sep);
            Controls.Add(panel2);
        }

        private void CreateErrorText() {
            errorText = new DSkin.Controls.DSkinLabel()
            {
                Text = "当前S/N号已存在",
                ForeColor = System.Drawing.Color.FromArgb(238, 48, 60),
                Visible = false
            };
            Controls.Add(errorText);
            // The label is right-aligned 17px from the form edge based on its own width, and
            // starts hidden.
            errorText.Location = new System.Drawing.Point(Width - errorText.Width - 17, 185);
        }

        #endregion

        #region [=====事件=====]

        private string _oldEditText;
        /// <summary>
        /// Focusing a box sets an empty selection at the start, so its text is not left
        /// highlighted.
        /// </summary>
        private void TbCode_GotFocus(object sender, System.EventArgs e)
        {
            (sender as TextBox).SelectionLength = 0;
            (sender as TextBox).Select(0, 0);
        }

        //取消
        private void LbCancel_MouseClick(object sender, MouseEventArgs e)
        {
            // Closing here leaves DialogResult unset to OK, so the caller sees the dialog as not
            // saved.
            Close();
        }
        //保存
        private void LbSave_MouseClick(object sender, MouseEventArgs e)
        {
            //验证
            var number = 0;
            // Both fields must be non-blank, the number must parse as an int, and the S/N must be
            // exactly 6 characters; for example "3" with "A1B2C3" passes, but "A1B2C" fails.
            if (string.IsNullOrWhiteSpace(tbCode.Text) || string.IsNullOrWhiteSpace(tbSn.Text)
                || !int.TryParse(tbCode.Text, out number)
                || tbSn.Text.Length != 6)
            {
                SetError("输入格式不正确");
                return;
            }
            if (_editModel != null)
            {
                // An SN match is rejected only when the SN differs from the original, because the
                // entry being edited matches itself when its SN is left as it was.
                if (_items.Exists(p => p.SN == tbSn.Text) && _oldEditText != tbSn.Text) {
                    SetError("当前SN号已存在");
                    return;
                }
                // The caller's object is changed in place; Number is not rechecked for uniqueness
                // here.
                _editModel.Number = number;
                _editModel.SN = tbSn.Text;
            }
            else {
                // In add mode, a clash on either the number or the SN rejects the entry.
                if (_items.Exists(p => p.Number == number || p.SN == tbSn.Text))
                {
                    SetError("当前学号/SN号已存在");
                    return;
                }
                // For an empty list, both min and max fall back to 0.
                var minNum = _items.Count > 0 ? _items.Min(p => p.Number) : 0;
                var maxNum = _items.Count > 0 ? _items.Max(p => p.Number) : 0;
                // When the list is empty, or holds a 0 number, only 1 is accepted; for example,
                // entering 2 into an empty list is rejected.
                if (maxNum == 0 || minNum == 0) {
                    if (number != 1) {
                        SetError("起始学号必须为1");
                        return;
                    }
                }
                // This applies only to numbers below both the current minimum and 1; for example,
                // with items 1–3, entering 0 is rejected.
                if (number < minNum && number < 1)
                {
                    SetError("学号不能小于1");
                    return;
                }
                // A number above the maximum must be exactly max + 1: with items 1,2,3, entering 4
                // passes and 5 fails. Unused numbers below the maximum pass, for example 2 when
                // the list holds 1 and 3.
                if (number > maxNum && number - maxNum != 1)
                {
                    SetError("学号必须连续");
                    return;
                }
                //创建对象
                _editModel = new LocalAdapterBindModel
                {
                    Number = number,
                    SN = tbSn.Text
                };
                // The new entry joins the caller's list before the dialog closes.
                _items.Add(_editModel);
            }
            // DialogResult is set before Close so the caller sees OK.
            DialogResult = DialogResult.OK;
            Close();
        }


        /// <summary>
        /// A blank message hides the label; otherwise the text is set and the position is
        /// recomputed from the label's current width.
        /// </summary>
        private void SetError(string str) {
            if (string.IsNullOrWhiteSpace(str))
            {
                errorText.Visible = false;
                return;
            }
            errorText.Text = str;
            errorText.Location = new System.Drawing.Point(Width - errorText.Width - 17, 185);
            errorText.Visible = true;
        }
        #endregion
    }
}
