/*
 * Writes an info line and a warning with an exception through Log, then reads Log.FilePath back to
 * find both.
 */
using System;
using System.IO;
using Xunit;
using Log = DaltaRix.Tools.Log;

namespace Tests
{
    public class LocalLogTests
    {
        [Fact]
        public void LogWritesMessagesAndExceptionsToTheLocalLogFile()
        {
            // A fresh marker makes both lines unique to this run, so text left by earlier runs
            // cannot pass the checks.
            var marker = Guid.NewGuid().ToString("N");

            Log.Info("engine {0} on port {1}", marker, 15021);
            Log.Warning(new InvalidOperationException("lost " + marker), "RequestAliveData failed");

            // FileShare.ReadWrite lets this open succeed while the log has the file open for
            // writing.
            using (var reader = new StreamReader(new FileStream(Log.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                var text = reader.ReadToEnd();
                Assert.Contains("engine " + marker + " on port 15021", text);
                Assert.Contains("InvalidOperationException: lost " + marker, text);
            }
        }
    }
}
