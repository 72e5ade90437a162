/*
 * Applies one look to DSkin scroll bars: a semi-transparent black track and arrows whose alpha is
 * 50 at rest, 80 when pressed and 100 on hover, with Fillet turned on. The list-box variant is an
 * extension method, while the panel and tree-view variants take the control as an ordinary
 * argument. The panel variant styles the vertical bar and switches off the horizontal one; the
 * tree-view variant styles both of its bars but leaves activation, width, border and arrows as
 * they were. Two private handlers switch a panel's vertical bar between fully transparent and
 * faint.
 */
using DSkin.Controls;
using DSkin.DirectUI;
using System;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 滚动条样式帮助类
    /// </summary>
    public static class ScrollBarStyles
    {
        /// <summary>
        /// 设置ListBox滚动条样式
        /// </summary>
        /// <param name="dsk_Listbox"></param>
        public static void SetListBoxScrollBarStyle(this DSkinListBox dsk_Listbox)
        {
            // The list box bar is activated, 1 pixel wide, and shows its border and arrows.
            dsk_Listbox.InnerScrollBar.CanActive = true;
            dsk_Listbox.InnerScrollBar.Width = 1;
            dsk_Listbox.InnerScrollBar.ShowBorder = true;
            dsk_Listbox.InnerScrollBar.ShowArrow = true;
            dsk_Listbox.InnerScrollBar.BackColor = System.Drawing.Color.Transparent;
            // FromArgb takes alpha first, so (50, 0, 0, 0) is black at 50 of 255 opacity, roughly
            // a fifth.
            dsk_Listbox.InnerScrollBar.ScrollBarNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dsk_Listbox.InnerScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            // This replaces the fully transparent value set on the line above, so arrows rest at
            // alpha 50, the same as the track.
            dsk_Listbox.InnerScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dsk_Listbox.InnerScrollBar.ArrowHoverColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            dsk_Listbox.InnerScrollBar.ArrowPressColor = System.Drawing.Color.FromArgb(80, 0, 0, 0);

            dsk_Listbox.InnerScrollBar.Fillet = true;
        }

        /// <summary>
        /// 设置Panle
        /// </summary>
        /// <param name="dskPanel"></param>
        public static void SetPanelScrollBarStyle(DSkinPanel dskPanel)
        {
            //滚动条样式设置
            dskPanel.VScrollBar.CanActive = true;
            // Panel bars are 2 pixels wide, one pixel wider than the list box bar.
            dskPanel.VScrollBar.Width = 2;
            dskPanel.VScrollBar.ShowBorder = true;
            dskPanel.VScrollBar.ShowArrow = true;
            dskPanel.VScrollBar.BackColor = System.Drawing.Color.Transparent;
            dskPanel.VScrollBar.ScrollBarNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dskPanel.VScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            dskPanel.VScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dskPanel.VScrollBar.ArrowHoverColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            dskPanel.VScrollBar.ArrowPressColor = System.Drawing.Color.FromArgb(80, 0, 0, 0);

            dskPanel.VScrollBar.Fillet = true;

            //禁用水平滚动条
            dskPanel.HScrollBar.ShowArrow = false;
            // The horizontal bar is deactivated and every colour is transparent, so it draws
            // nothing visible.
            dskPanel.HScrollBar.ShowBorder = false;
            dskPanel.HScrollBar.CanActive = false;
            dskPanel.HScrollBar.BackColor = System.Drawing.Color.Transparent;
            dskPanel.HScrollBar.ScrollBarNormalColor = System.Drawing.Color.Transparent;
            dskPanel.HScrollBar.ArrowNormalColor = System.Drawing.Color.Transparent;
            dskPanel.HScrollBar.ArrowNormalColor = System.Drawing.Color.Transparent;
            dskPanel.HScrollBar.ArrowHoverColor = System.Drawing.Color.Transparent;
            dskPanel.HScrollBar.ArrowPressColor = System.Drawing.Color.Transparent;
        }




        /// <summary>
        /// 设置backStageTreeView滚动条样式
        /// </summary>
        /// <param name="dskTreeView"></param>
        public static void SetTreeViewScrollBarStyle(DSkinTreeView dskTreeView)
        {
            //滚动条样式设置

            dskTreeView.InnerScrollBar.BackColor = System.Drawing.Color.Transparent;
            // Only colours and Fillet are set for the tree view; activation, width, border and
            // arrow visibility keep whatever values the control already has.
            dskTreeView.InnerScrollBar.ScrollBarNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dskTreeView.InnerScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            dskTreeView.InnerScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dskTreeView.InnerScrollBar.ArrowHoverColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            dskTreeView.InnerScrollBar.ArrowPressColor = System.Drawing.Color.FromArgb(80, 0, 0, 0);

            dskTreeView.InnerScrollBar.Fillet = true;

            dskTreeView.HorizontalScrollBar.BackColor = System.Drawing.Color.Transparent;
            // The horizontal bar gets the same colours as the inner bar, including the transparent
            // arrow value that the next line replaces with alpha 50.
            dskTreeView.HorizontalScrollBar.ScrollBarNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dskTreeView.HorizontalScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            dskTreeView.HorizontalScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            dskTreeView.HorizontalScrollBar.ArrowHoverColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            dskTreeView.HorizontalScrollBar.ArrowPressColor = System.Drawing.Color.FromArgb(80, 0, 0, 0);

            dskTreeView.HorizontalScrollBar.Fillet = true;
        }

        /// <summary>
        /// Expects sender to be a DSkinPanel; any other sender makes the as-cast null and the
        /// property access throws. On leave, the arrows and the bar background, set through its
        /// DuiBaseControl view, become fully transparent.
        /// </summary>
        private static void VScrollBar_MouseLeave(object sender, EventArgs e)
        {
            (sender as DSkinPanel).VScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            ((sender as DSkinPanel).VScrollBar as DuiBaseControl).BackColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
        }

        /// <summary>
        /// Counterpart of the leave handler: on mouse move, the arrows go back to alpha 50 and the
        /// bar gets a faint alpha 10 background.
        /// </summary>
        private static void VScrollBar_MouseMove(object sender, DuiMouseEventArgs e)
        {
            (sender as DSkinPanel).VScrollBar.ArrowNormalColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
            ((sender as DSkinPanel).VScrollBar as DuiBaseControl).BackColor = System.Drawing.Color.FromArgb(10, 0, 0, 0);
        }

        private static void InnerScrollBarMouseLeave(object sender, EventArgs e)
        {
        }

        private static void InnerScrollBarMouseEnter(object sender, DuiMouseEventArgs e)
        {
        }
    }
}
