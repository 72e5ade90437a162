// Stand-in for the Internet Explorer browser COM types (namespace SHDocVw, not served): written from
// this project's callers only. The browser is a host of Windows; under Mono a WinForms WebBrowser has
// no Internet Explorer behind it, so nothing implements this interface and the control refuses a
// caller that asks for it (NotSupportedException).
namespace SHDocVw
{
    public enum OLECMDID
    {
        OLECMDID_OPTICAL_ZOOM
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_DONTPROMPTUSER
    }

    public interface WebBrowser
    {
        void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut);
    }
}
