/*
 * Office's three-state COM flag; true is -1 (msoTrue), while msoCTrue is 1.
 */
namespace Microsoft.Office.Core
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoTriState")]
    public enum MsoTriState
    {
        msoCTrue = 1,
        msoFalse = 0,
        msoTrue = -1,
        msoTriStateMixed = -2,
        msoTriStateToggle = -3
    }
}
