/*
 * Wraps the riApp-tool executable under connectionTools beside the entry assembly. GetWifi runs it
 * with the device address and the get-linkbox-wifi command, reads its standard output and
 * deserializes the XML into a ReturnValue. SetWifi is not supported.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace DaltaRix.Tools
{
	public class RiAppTool : WifiConnectionToolBase
	{
		private string _path;

		public RiAppTool()
			: base()
		{
			// CodeBase is a file URI, so GetDirectoryName yields a path that starts with "file:\",
			// which the next line strips.
			_path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().CodeBase), "connectionTools", "riApp-tool", "riApp-tool.exe");
			_path = _path.Replace("file:\\", "");
		}

		public override ReturnValue SetWifi(string ip, string hostname, string ssid, string user, string pass)
		{
			throw new NotSupportedException();
		}

		public override ReturnValue GetWifi(string ip, string hostname)
		{
			if (File.Exists(_path))
			{
				return this.Execute(ip, "get-linkbox-wifi");
			}
			else
			{
				return null;
			}
		}

		private ReturnValue Execute(string ip, string args)
		{
			// Any failure, such as the tool not starting, output without "<?" (Substring(-1)
			// throws) or invalid XML, returns null, just as a missing executable does.
			try
			{
				using Process p = new Process()
				{
					StartInfo = new ProcessStartInfo()
					{
						FileName = _path,
						Arguments = $"\"{ip?.Replace("\"", "")}\" /xml {args}",
						UseShellExecute = false,
						RedirectStandardOutput = true,
						CreateNoWindow = true,
						StandardOutputEncoding = Encoding.UTF8
					}
				};
				p.Start();
				string value = "";
				while (!p.StandardOutput.EndOfStream)
				{
					string line = p.StandardOutput.ReadLine();
					value += line;
				}
				p.WaitForExit();

				// Output lines are joined without separators, and parsing starts at the first
				// "<?", so text printed before the XML declaration is skipped; DTDs are ignored
				// and no resolver is used.
				XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
				using (XmlReader reader = XmlReader.Create(new StringReader(value.Substring(value.IndexOf("<?"))), settings))
				{
					return _serializer.Deserialize(reader) as ReturnValue;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
