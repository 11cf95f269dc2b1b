/*
 * Runs an external 3g-tool.exe helper from connectionTools beside the entry assembly to set or
 * read a device's Wi-Fi settings. Execute places the address, /xml and a quoted /hostname argument
 * ahead of the command, then waits for the helper to finish. It deserializes the helper's standard
 * output into a ReturnValue, returning null on empty output or any exception.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace DaltaRix.Tools
{
    public class SimMan3GTool : WifiConnectionToolBase
    {
        private string _path;

        public SimMan3GTool()
        {
            _path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().CodeBase), "connectionTools", "3g-tool", "3g-tool.exe");
            // Strips the "file:\" form of the CodeBase URI scheme so the result is a plain file
            // path.
            _path = _path.Replace(@"file:\", "");
        }

        public override ReturnValue SetWifi(string ip, string hostname, string ssid, string user, string pass)
        {
            ReturnValue retVal = null;
            if (System.IO.File.Exists(_path))
            {
                var args = "/kill set-wifi \"/ssid:" + EscapeArgument(ssid) + "\"  \"/user:" + EscapeArgument(user) + "\"  \"/pass:" + EscapeArgument(pass) + "\"";
                retVal = Execute(ip, hostname, args);
            }

            return retVal;
        }

        public override ReturnValue GetWifi(string ip, string hostname)
        {
            // Reads use get-wifi without the /kill switch that SetWifi passes.
            if (System.IO.File.Exists(_path))
                return Execute(ip, hostname, "get-wifi");

            return null;
        }

        /// <summary>
        /// Same escaping as LinkboxTool: backslashes are doubled only before a quote or the end,
        /// and a quote becomes two quotes.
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

        private ReturnValue Execute(string ip, string hostname, string args)
        {
            try
            {
                var psi = new System.Diagnostics.ProcessStartInfo();
                psi.FileName = _path;
                psi.Arguments = ip + @" /xml ""/hostname:" + EscapeArgument(hostname) + @""" " + args;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.CreateNoWindow = true;
                psi.StandardOutputEncoding = Encoding.UTF8;

                using var process = new Process();
                process.StartInfo = psi;

                process.Start();

                string output = "";
                //Reading Linebreak for Linebreak;
                while (!process.StandardOutput.EndOfStream)
                {
                    string line = process.StandardOutput.ReadLine();
                    output += line;
                }
                // Runs once output has ended; there is no timeout here, unlike the linkbox helper.
                process.WaitForExit();

                if (string.IsNullOrEmpty(output))
                    return null;

                return this._serializer.Deserialize(new System.IO.StringReader(output)) as ReturnValue;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
