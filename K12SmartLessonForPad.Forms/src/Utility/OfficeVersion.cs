/*
 * Office releases keyed by major version number; 13 has no entry.
 */
namespace K12SmartLessonForPad.Forms.Utility
{
    public enum OfficeVersion
    {
        Office2003 = 11,
        Office2007 = 12,
        Office2010 = 14,
        Office2013 = 15,
        Office2016 = 16
    }
}
