using System.Diagnostics;

namespace K12AnswerAdapter
{
    /// <summary>
    /// Writes the driver's errors to the trace listeners of the host program.
    /// </summary>
    public static class LogerHelper
    {
        public static void Error(string source, string message)
        {
            Trace.TraceError("{0}: {1}", source, message);
        }
    }
}
