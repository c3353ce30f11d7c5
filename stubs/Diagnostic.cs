// Stand-in for the maker's ZENLARIX.Diagnostic library, which cannot be had: own code written
// from the callers in src/. Messages and errors go to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace ZENLARIX.Diagnostic
{
    public static class Log
    {
        public static void Message(string text)
        {
            Trace.WriteLine(text);
        }

        public static void Error(Exception exception, string where)
        {
            Trace.TraceError("{0}: {1}", where, exception);
        }
    }
}
