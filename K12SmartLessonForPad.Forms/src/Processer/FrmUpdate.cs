using K12SmartLessonForPad.Forms.FrmPage;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Processer
{
    /// <summary>
    /// Asks before installing a new version of the program: Force has one button (the update must
    /// be installed), Optional lets the user put it off (Cancel).
    /// </summary>
    public static class FrmUpdate
    {
        public enum MessageboxType
        {
            Force,
            Optional
        }

        public static DialogResult ShowDialog(string title, string header, string message, MessageboxType type)
        {
            var boxType = type == MessageboxType.Force ? FrmMessageBox.MessageboxType.OK : FrmMessageBox.MessageboxType.OKCancel;
            using (var frm = FrmMessageBox.GetDialog(title, header, message, "以后再说", "立即更新", boxType))
            {
                return frm.ShowDialog();
            }
        }
    }
}
