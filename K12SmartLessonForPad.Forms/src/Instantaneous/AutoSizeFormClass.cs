/*
 * Records the form's size and the bounds of each control placed directly on it, then rescales
 * those controls in proportion whenever the form's size changes. controllInitializeSize must run
 * first. It fills oldCtrl with the form's rect, then one rect per control in Controls order.
 * controlAutoSize divides the form's current size by the saved form size and multiplies each saved
 * control rect by those ratios. Nested controls are not tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace K12SmartLessonForPad.Forms.Instantaneous
{
    /// <summary>
    /// 窗口变化自适应控制类
    /// </summary>
    public class AutoSizeFormClass
    {
        /// <summary>
        /// 记录Form的旧位置和旧大小
        /// </summary>
        public struct controlRect { public int Left; public int Top; public int Width; public int Height; }
        /// <summary>
        /// Index 0 holds the form's bounds. Indexes 1..n hold the direct child controls, in the
        /// order mForm.Controls listed them when the sizes were captured.
        /// </summary>
        public List<controlRect> oldCtrl;
        /// <summary>
        /// 初始化函数（成功）
        /// </summary>
        /// <param name="mForm">窗口</param>
        public void controllInitializeSize(Form mForm)
        {
            // Each call starts a new list, so calling it again makes the current sizes the new
            // baseline.
            oldCtrl = new List<controlRect>();//记录Form旧位置和旧大小
            controlRect cR;//Form旧位置和旧大小
            //控件位置初始化
            cR.Left = mForm.Left; cR.Top = mForm.Top; cR.Width = mForm.Width; cR.Height = mForm.Height;
            oldCtrl.Add(cR);
            foreach (Control con in mForm.Controls)
            {
                //无层级关系
                //获取Form控件中控件原始位置和大小
                cR.Left = con.Left; cR.Top = con.Top; cR.Width = con.Width; cR.Height = con.Height;
                oldCtrl.Add(cR);
            }
        }
        /// <summary>
        /// 自适应大小函数（成功）
        /// </summary>
        /// <param name="mForm">窗口</param>
        public void controlAutoSize(Form mForm)
        {
            // Without a prior capture there is no baseline, so the call does nothing.
            if (oldCtrl == null || oldCtrl.Count <= 0)
                return;
            //计算比例
            float wRatio = (float)mForm.Width / oldCtrl[0].Width;//宽度比例
            float hRatio = (float)mForm.Height / oldCtrl[0].Height;//高度比例

            int lefts, tops, widths, heights;
            // Starts at 1 because slot 0 is the form itself. The loop assumes Controls still holds
            // the same controls in the same order as at capture; otherwise rects are paired with
            // the wrong controls or the index runs past the end of the list.
            int k = 1;
            //逐一更改size。
            foreach (Control con in mForm.Controls)
            {
                lefts = oldCtrl[k].Left;
                tops = oldCtrl[k].Top;
                widths = oldCtrl[k].Width;
                heights = oldCtrl[k].Height;
                //无层级关系版本
                con.Left = (int)((lefts) * wRatio);
                con.Top = (int)(tops * hRatio);
                con.Width = (int)((widths) * wRatio);
                con.Height = (int)(heights * hRatio);
                k++;
            }
        }
    }
}
