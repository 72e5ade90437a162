/*
 * Shows the stored adapter bindings as a checkable, scrolling list with per-row edit and delete,
 * bulk delete of checked rows, and an empty-state picture. The constructor builds a title bar, a
 * column header with a select-all checkbox, the list box and the picture, then loads records from
 * AdapterBindTemplateManager and passes them to SetSource. SetSource fills the list box rows and
 * the _sourceItems model list side by side and routes each row's edit, delete and check events
 * back here. Each edit or delete writes the whole of _sourceItems back through
 * AdapterBindTemplateManager.Instance.Save, and RefreshPic then chooses between the list and the
 * picture.
 */
using DSkin.Controls;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.LocalAdapterBind
{
    public class AdapterBindListboxControl : DSkinUserControl
    {
        private DSkinListBox mListBox;
        private DSkinCheckBox checkBox;
        private DSkinLabel lbDeleteAll;

        private DSkinPictureBox pbEmpty;
        private DSkinUserControl headerControl;
        private DSkinPanel panel;
        private IContainer components;
        /// <summary>
        /// Holds the models in the same order as the rows in mListBox; SetSource and the delete
        /// handlers keep the two in step, and this list is what gets saved.
        /// </summary>
        private List<LocalAdapterBindModel> _sourceItems = new List<LocalAdapterBindModel>();

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that changes it changes the saved
        /// data without touching the rows.
        /// </summary>
        public List<LocalAdapterBindModel> Source => _sourceItems;

        public AdapterBindListboxControl()
        {
            InitializeComponent();
            // The size is set before the Create methods run because they size and place each child
            // from Width and Height.
            Width = 1000;
            Height = 530;
            TitleHeader();
            CreateHeader();
            CreateListbox();
            CreateEmptyPic();
            List<LocalAdapterBindModel> list = AdapterBindTemplateManager.Instance.Read();
            SetSource(list);
        }
        private void TitleHeader()
        {
            panel = new DSkinPanel();
            panel.Width = Width;
            panel.Height = 30;
            panel.BackColor = Color.White;
            DSkinLabel label1 = new DSkinLabel();
            label1.Text = "全部答题器";
            label1.Width = 100;
            label1.Height = 30;
            label1.TextAlign = ContentAlignment.MiddleLeft;
            label1.AutoSize = false;
            label1.Location = new Point(20, 0);
            label1.ForeColor = Color.FromArgb(51, 51, 51);

            lbDeleteAll = new DSkinLabel();
            lbDeleteAll.Location = new Point(Width - 90, 0);
            lbDeleteAll.Text = "删除选中";
            lbDeleteAll.Width = 100;
            lbDeleteAll.Height = 30;
            lbDeleteAll.TextAlign = ContentAlignment.MiddleCenter;
            lbDeleteAll.ForeColor = Color.FromArgb(98, 180, 251);
            lbDeleteAll.AutoSize = false;
            lbDeleteAll.Click += LbDeleteAll_Click;
            // Starts hidden and is shown only while at least one row is checked, as decided by
            // Item_OnChecked and the select-all handler.
            lbDeleteAll.Visible = false;
            panel.Controls.Add(lbDeleteAll);
            panel.Controls.Add(label1);
            Controls.Add(panel);
        }
        private void CreateHeader()
        {
            headerControl = new DSkinUserControl();
            headerControl.Width = this.Width;
            headerControl.Height = 30;
            headerControl.Location = new Point(0, 30);
            headerControl.BackColor = Color.FromArgb(250, 250, 250);
            checkBox = new DSkinCheckBox();
            checkBox.Width = checkBox.Height = 14;
            checkBox.Location = new Point(20, 8);
            checkBox.CheckedChanged += CheckBox_CheckedChanged;
            Font font = new Font("微软雅黑", 9f);
            DSkinLabel label2 = new DSkinLabel();
            label2.Text = "编号";
            label2.ForeColor = Color.FromArgb(153, 153, 153);
            label2.Location = new Point(50, 8);
            label2.Font = font;
            DSkinLabel label3 = new DSkinLabel();
            label3.Text = "S/N号";
            label3.ForeColor = Color.FromArgb(153, 153, 153);
            label3.Location = new Point(300, 8);
            label3.Font = font;
            DSkinLabel label4 = new DSkinLabel();
            label4.Text = "操作";
            label4.ForeColor = Color.FromArgb(153, 153, 153);
            label4.Location = new Point(600, 8);
            label4.Font = font;

            headerControl.Controls.Add(checkBox);
            headerControl.Controls.Add(label2);
            headerControl.Controls.Add(label3);
            headerControl.Controls.Add(label4);
            Controls.Add(headerControl);
        }

        /// <summary>
        /// If the list is empty, unchecking returns at once and checking is forced back to false;
        /// that reset raises this handler again, which then returns at the first test.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (mListBox.Items.Count <= 0)
            {
                if (!checkBox.Checked)
                {
                    return;
                }
            }
            if (mListBox.Items.Count <= 0)
            {
                lbDeleteAll.Visible = false;
                checkBox.Checked = false;
                return;
            }
            lbDeleteAll.Visible = checkBox.Checked;
            foreach (AdapterBindListItemControl item in mListBox.Items)
            {
                // Item_OnChecked is detached while SetCheck runs and attached again afterwards, so
                // no OnChecked raised by a row during the bulk update reaches it.
                item.OnChecked -= Item_OnChecked; ;
                item.SetCheck(checkBox.Checked);
                item.OnChecked += Item_OnChecked; ;
            }
        }

        private void CreateListbox()
        {
            mListBox = new DSkinListBox();
            mListBox.ShowScrollBar = true;
            mListBox.Width = Width;
            // Sits below the two 30-pixel bars, so with a height of 530 it starts at y 60 and is
            // 470 pixels tall.
            mListBox.Location = new Point(0, 30 + 30);
            mListBox.Height = this.Height - (30 + 30);
            Controls.Add(mListBox);
        }
        private void CreateEmptyPic()
        {
            pbEmpty = new DSkinPictureBox();
            pbEmpty.Width = 142;
            pbEmpty.Height = 164;
            pbEmpty.Image = Resources.picempty;
            // For the default 1000 by 530 size this gives x (1000 - 142) / 2 = 429 and y (530 - 60
            // - 164) / 2 = 153.
            pbEmpty.Location = new Point((Width - pbEmpty.Width) / 2, (Height - 30 - 30 - pbEmpty.Height) / 2);
            Controls.Add(pbEmpty);
        }

        /// <summary>
        /// Asks for confirmation first, and a cancel changes nothing. Otherwise the row and its
        /// model are removed by reference, the list is laid out again, saved, and the empty picture
        /// is refreshed.
        /// </summary>
        private void Item_OnDelete(AdapterBindListItemControl obj)
        {
            if (FrmSmallMessageBox.ShowDialog("删除", "删除后无法复原，是否确定删除？", "", FrmMessageBox.MessageboxType.OkOrCancel, false) !=
                DialogResult.OK)
            {
                return;
            }
            mListBox.Items.Remove(obj);
            _sourceItems.Remove(obj.Data);
            mListBox.LayoutContent();
            K12SmartLessonForPad.Forms.Manager.AdapterBindTemplateManager.Instance.Save(_sourceItems);
            RefreshPic();
        }

        private void Item_OnEdit(AdapterBindListItemControl obj)
        {
            // The dialog gets the full list along with the row's model. On OK the row shows
            // frm.Data.
            FrmAddOrEdit frm = new FrmAddOrEdit(_sourceItems, obj.Data);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                obj.SetData(frm.Data);
            }
            // The save runs after the dialog for either result.
            K12SmartLessonForPad.Forms.Manager.AdapterBindTemplateManager.Instance.Save(_sourceItems);
        }

        /// <summary>
        /// Ignores its argument and scans the rows until it finds the first checked one, so idex
        /// ends as 0 or 1 and works as an "any checked" flag. For example, with rows unchecked,
        /// checked, checked, the loop stops at the second row.
        /// </summary>
        private void Item_OnChecked(bool obj)
        {
            var idex = 0;
            foreach (AdapterBindListItemControl item in mListBox.Items)
            {
                if (item.IsChecked)
                {
                    idex++;
                }
                if (idex >= 1)
                {
                    break;
                }
            }
            lbDeleteAll.Visible = idex >= 1;
        }

        private void LbDeleteAll_Click(object sender, EventArgs e)
        {
            if (FrmSmallMessageBox.ShowDialog("删除", "删除后无法复原，是否确定删除？", "", FrmMessageBox.MessageboxType.OkOrCancel, false) !=
               DialogResult.OK)
            {
                return;
            }
            // Checked rows are gathered into a separate list first, because removing them while
            // enumerating mListBox.Items would change the collection being enumerated.
            List<AdapterBindListItemControl> list = new List<AdapterBindListItemControl>();
            foreach (AdapterBindListItemControl item in mListBox.Items)
            {
                if (item.IsChecked)
                {
                    list.Add(item);
                }
            }
            list.ForEach(p =>
            {
                mListBox.Items.Remove(p);
                // The model is matched by Number rather than by reference, and only the first
                // model with that Number is removed.
                var model = _sourceItems.FirstOrDefault(t => t.Number == p.Data.Number);
                if (model != null)
                {
                    _sourceItems.Remove(model);
                }
            });
            mListBox.LayoutContent();
            lbDeleteAll.Visible = false;
            // If the box was checked, clearing it raises CheckBox_CheckedChanged, which sets every
            // remaining row unchecked, or returns early when no rows are left.
            checkBox.Checked = false;
            AdapterBindTemplateManager.Instance.Save(_sourceItems);
            RefreshPic();
        }

        /// <summary>
        /// Replaces all rows and models with the given list, which must not be null. Its items are
        /// copied into _sourceItems and the list object itself is not kept.
        /// </summary>
        public void SetSource(List<LocalAdapterBindModel> list)
        {
            mListBox.Items.Clear();
            _sourceItems.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                LocalAdapterBindModel item = list[i];
                AdapterBindListItemControl node = new AdapterBindListItemControl(item);
                node.OnEdit += Item_OnEdit;
                node.OnDelete += Item_OnDelete;
                node.OnChecked += Item_OnChecked; ;
                _sourceItems.Add(item);
                mListBox.Items.Add(node);
                // Passes a 1-based index, so the first row gets 1.
                node.SetBackground(i + 1);
            }
            mListBox.LayoutContent();
            RefreshPic();
        }

        private void RefreshPic()
        {
            // With zero rows the list, column header and title bar are all hidden and only the
            // empty picture is shown.
            mListBox.Visible = mListBox.Items.Count > 0;
            headerControl.Visible = mListBox.Visible;
            panel.Visible = mListBox.Visible;

            pbEmpty.Visible = !mListBox.Visible;
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only components is disposed here. Child controls added to Controls are handled by
            // the base Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
