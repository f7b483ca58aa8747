// Stand-in for the TracerX logging library (not served by any package registry): only the members
// that Melretro MySQL Query Explorer calls, writing one line per call to System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.Linq;

namespace TracerX
{
    public class Logger
    {
        public void Info(params object[] values)
        {
            Write("INFO", values);
        }

        public void Debug(params object[] values)
        {
            Write("DEBUG", values);
        }

        public void Error(params object[] values)
        {
            Write("ERROR", values);
        }

        private static void Write(string level, object[] values)
        {
            string text = string.Join(" | ", (values ?? new object[0]).Select(value => Convert.ToString(value)).ToArray());
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, level, text.Replace(Environment.NewLine, " ")));
        }
    }
}
