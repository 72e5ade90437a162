/*
 * Shows one local adapter binding record as a 1000x40 row: a checkbox, the record's Number and SN,
 * and two clickable labels for edit and delete. The edit and delete labels raise OnEdit and
 * OnDelete with the row itself, so a parent list can read Data or remove the row. The checkbox
 * raises OnChecked with its new state. SetData swaps in another record and refreshes the two text
 * labels. SetBackground gives rows alternating colors by index.
 */
using DSkin.DirectUI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.LocalAdapterBind
{
    public class AdapterBindListItemControl : DuiBaseControl
    {
        /// <summary>
        /// lbCode shows model.Number and lbSN shows model.SN; they are fields rather than locals
        /// because SetData must rewrite them later.
        /// </summary>
        DuiLabel lbCode;
        DuiLabel lbSN;
        DuiCheckBox checkBox;

        K12AdapterLibrary.Models.LocalAdapterBindModel model;

        private System.ComponentModel.IContainer components;

        public event Action<AdapterBindListItemControl> OnEdit;
        public event Action<AdapterBindListItemControl> OnDelete;
        public event Action<bool> OnChecked;

        public AdapterBindListItemControl(K12AdapterLibrary.Models.LocalAdapterBindModel model)
        {
            // Runs first because it creates the components container that Dispose releases.
            InitializeComponent();

            this.Width = 1000;
            this.Height = 40;

            // Must be assigned before CreateControl, which reads Number and SN to fill the labels.
            this.model = model;

            CreateControl();
        }

        public K12AdapterLibrary.Models.LocalAdapterBindModel Data
        {
            get
            {
                return this.model;
            }
        }

        public bool IsChecked
        {
            get
            {
                // Read straight from the checkbox, so it reflects both user clicks and SetCheck.
                return checkBox.Checked;
            }
        }

        void CreateControl()
        {
            checkBox = new DuiCheckBox();
            checkBox.Location = new Point(20, 8);
            checkBox.CheckedChanged += CheckBox_CheckedChanged;

            // One Font instance is shared by all four labels.
            var labelFont = new Font("微软雅黑", 9);

            lbCode = new DuiLabel();
            // The X offsets 20, 50, 300, 600 and 670 form fixed columns in the 1000-pixel row; a
            // label height of 40 fills the row, so MiddleLeft centers the text vertically.
            lbCode.Location = new Point(50, 0);
            lbCode.Font = labelFont;
            lbCode.Text = model.Number.ToString();
            lbCode.TextAlign = ContentAlignment.MiddleLeft;
            lbCode.Height = 40;

            lbSN = new DuiLabel();
            lbSN.Location = new Point(300, 0);
            lbSN.Font = labelFont;
            lbSN.Text = model.SN;
            lbSN.TextAlign = ContentAlignment.MiddleLeft;
            lbSN.Height = 40;

            var lbEdit = new DuiLabel();
            lbEdit.Location = new Point(600, 0);
            lbEdit.ForeColor = Color.FromArgb(98, 180, 251);
            lbEdit.Cursor = Cursors.Hand;
            lbEdit.Font = labelFont;
            lbEdit.Text = "编辑";
            lbEdit.Height = 40;
            lbEdit.TextAlign = ContentAlignment.MiddleLeft;
            lbEdit.MouseClick += LbEdit_MouseClick;

            var lbDelete = new DuiLabel();
            lbDelete.Location = new Point(670, 0);
            lbDelete.ForeColor = Color.FromArgb(98, 180, 251);
            lbDelete.Cursor = Cursors.Hand;
            lbDelete.Font = labelFont;
            lbDelete.Text = "删除";
            lbDelete.Height = 40;
            lbDelete.TextAlign = ContentAlignment.MiddleLeft;
            lbDelete.MouseClick += LbDelete_MouseClick;

            this.Controls.Add(checkBox);
            this.Controls.Add(lbCode);
            this.Controls.Add(lbSN);
            this.Controls.Add(lbEdit);
            this.Controls.Add(lbDelete);
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Handlers get only the new state, with no reference to the row that changed.
            OnChecked?.Invoke(checkBox.Checked);
        }

        private void LbDelete_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Passes the row itself so the handler can reach Data or remove this control.
            OnDelete?.Invoke(this);
        }

        private void LbEdit_MouseClick(object sender, DuiMouseEventArgs e)
        {
            OnEdit?.Invoke(this);
        }

        public void SetBackground(int index)
        {
            // Even indexes get light gray and odd ones white; for example, rows 0 and 2 are gray
            // and row 1 is white.
            if (index % 2 == 0)
            {
                this.BackColor = Color.FromArgb(250, 250, 250);
            }
            else
            {
                this.BackColor = Color.White;
            }
        }

        public void SetCheck(bool isChecked)
        {
            // Sets the checkbox from outside; IsChecked then reports the new value.
            checkBox.Checked = isChecked;
        }

        public void SetData(K12AdapterLibrary.Models.LocalAdapterBindModel model)
        {
            // Only the record and the two text labels change; checkbox state and background are
            // kept.
            this.model = model;
            lbCode.Text = model.Number.ToString();
            lbSN.Text = model.SN;
        }

        protected override void Dispose(bool disposing)
        {
            // components may be null if InitializeComponent never ran, so it is checked before
            // disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
