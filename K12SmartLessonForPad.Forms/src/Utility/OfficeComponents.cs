/*
 * Numbers five Office applications from 1 to 5, with Word as 1.
 */
using Excel;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;

namespace K12SmartLessonForPad.Forms.Utility
{
    public enum OfficeComponents
    {
        Word = 1,
        PowerPoint = 2,
        Excel = 3,
        Access = 4,
        Outlook = 5
    } 
}
