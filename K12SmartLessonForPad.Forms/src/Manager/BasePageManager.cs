/*
 * Picks the window that page managers marshal UI work onto: the first open MainForm, or the first
 * open form when none is a MainForm.
 */
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class BasePageManager
    {
        protected Control _mainContext;


        protected BasePageManager()
        {
            // Scans in open order and stops at the first match.
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                var form = Application.OpenForms[i];
                if (form is MainForm)
                {
                    _mainContext = form;
                    break;
                }
            }
            if (_mainContext == null)
            {
                _mainContext = Application.OpenForms[0];
            }
        }
    }
}
