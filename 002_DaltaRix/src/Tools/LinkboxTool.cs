/*
 * Runs an external linkbox-tool.exe helper to read or set a device's Wi-Fi settings, or to keep a
 * session alive. The helper is found under connectionTools beside the entry assembly. SetWifi,
 * GetWifi and StayAlive build command lines and pass them to Execute. Execute starts the helper
 * with the address and /xml ahead of the command. For reads and writes it deserializes the
 * helper's captured output into a ReturnValue.
 */
using System;
using System.Linq;
using System.Text;

namespace DaltaRix.Tools
{
    public class LinkboxTool : WifiConnectionToolBase
    {
        private string _path;
        private bool _stayingAlive = false;
        private object executionLock = new object();

        public LinkboxTool()
        {
            // CodeBase is a URI, so the directory taken from it keeps the file scheme; the Replace
            // on the next line strips its "file:\" form so File.Exists sees a plain path.
            _path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().CodeBase), "connectionTools", "linkbox-tool", "linkbox-tool.exe");
            _path = _path.Replace(@"file:\", "");
        }

        public override ReturnValue SetWifi(string ip, string hostname, string ssid, string user, string pass)
        {
            if (user == null)
                user = "";

            if (ip == null)
                ip = "";

            if (pass == null)
                pass = "";

            ReturnValue retVal = null;

            if (System.IO.File.Exists(_path))
            {
                // Each value is escaped and wrapped in quotes so spaces or quotes in an SSID or
                // password stay inside one argument.
                var args = "/kill set-wifi \"/ssid:" + EscapeArgument(ssid) + "\" \"/user:" + EscapeArgument(user) + "\"  \"/pass:" + EscapeArgument(pass) + "\"";

                retVal = Execute(ip, args, true);

                _stayingAlive = false;
            }

            return retVal;
        }

        public override ReturnValue GetWifi(string ip, string hostname)
        {
            ReturnValue retVal = null;

            if (System.IO.File.Exists(_path))
            {
                retVal = Execute(ip, "/kill get-wifi", true);

                _stayingAlive = false;
            }

            return retVal;
        }

        /// <summary>
        /// Starts the helper without waiting, so it keeps running in the background and the method
        /// returns null either way.
        /// </summary>
        public ReturnValue StayAlive(string ip)
        {
            _stayingAlive = true;

            if (System.IO.File.Exists(_path))
                return Execute(ip, "/kill stay-alive", false);

            return null;
        }

        public void Kill()
        {
            // Ends every process named linkbox-tool, not only ones this class started; failures
            // such as an already exited process are ignored.
            foreach (var process in System.Diagnostics.Process.GetProcessesByName("linkbox-tool"))
            {
                try
                {
                    process.Kill();
                }
                catch { }
            }
        }

        /// <summary>
        /// Escapes a value for use inside double quotes. Backslashes are counted and doubled only
        /// when they come before a quote or the end, and a quote becomes two quotes. For example
        /// a\"b yields a\\""b, and c:\dir\ yields c:\dir\\ so the closing quote added by the caller
        /// is not escaped. Null or empty input returns an empty string.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value ?? "";

            var builder = new StringBuilder();
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    builder.Append('\\', backslashes * 2);
                    builder.Append("\"\"");
                }
                else
                {
                    builder.Append('\\', backslashes);
                    builder.Append(c);
                }
                backslashes = 0;
            }
            builder.Append('\\', backslashes * 2);

            return builder.ToString();
        }

        private ReturnValue Execute(string ip, string args, bool waitForExit)
        {
            try
            {
                // The lock is per instance, so two calls on the same tool run one after the other.
                lock (executionLock)
                {
                    bool wait;
                    do
                    {
                        wait = false;
                        // Spins until no other process named linkbox-tool, reported with arguments
                        // containing this ip, is found.
                        foreach (var runningProcess in System.Diagnostics.Process.GetProcessesByName("linkbox-tool"))
                        {
                            if (runningProcess.Id != System.Diagnostics.Process.GetCurrentProcess().Id && runningProcess.StartInfo != null && runningProcess.StartInfo.Arguments.Contains(ip))
                                wait = true;
                        }
                    } while (wait == true);

                    var psi = new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = _path,
                        Arguments = ip + @" /xml " + args,
                        UseShellExecute = false,

                        CreateNoWindow = true,
                    };

                    if (waitForExit)
                    {
                        psi.RedirectStandardOutput = true;
                        psi.StandardOutputEncoding = Encoding.UTF8;
                    }

                    using var process = new System.Diagnostics.Process()
                    {
                        StartInfo = psi
                    };

                    process.Start();
                    if (waitForExit)
                    {
                        try
                        {
                            // The output is read while the helper runs, so a full pipe cannot
                            // hold it up until the wait below times out.
                            var reading = process.StandardOutput.ReadToEndAsync();
                            // Waits at most 20 seconds; if the helper is still running, reading
                            // ExitCode throws and the catch below kills it and returns null.
                            process.WaitForExit(20000);
                            // An exit code of -1 starts the helper once more with the same
                            // arguments after a one second pause, and its output replaces the
                            // first read.
                            if (process.ExitCode == -1)
                            {
                                System.Threading.Thread.Sleep(1000);
                                process.Start();
                                reading = process.StandardOutput.ReadToEndAsync();
                            }

                            string output = reading.Result;

                            if (string.IsNullOrEmpty(output))
                            {
                                try { process.Kill(); } catch { }
                                return null;
                            }

                            // The text is parsed by the serializer from the base class; a result
                            // of another type becomes null through the as cast.
                            return this._serializer.Deserialize(new System.IO.StringReader(output)) as ReturnValue;
                        }
                        catch
                        {
                            try { process.Kill(); } catch { }
                            return null;
                        }
                    }
                    else
                        return null;
                }
            } 
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
