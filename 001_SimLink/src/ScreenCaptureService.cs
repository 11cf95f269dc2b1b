/*
 * Streams the desktop to a network address by running a bundled ffmpeg.exe through the FFmpeg.NET
 * Engine, with helpers that read settings from the current user's registry and turn UI inputs into
 * strings. StartScreenCapture builds six command lines, one per encoder (QSV, NVIDIA, CPU) and
 * transport (RTP over UDP or MPEG-TS over TCP). It then reruns the chosen one each time ffmpeg
 * exits until the token source is cancelled. InitializeAddress and InitializePacketSize create the
 * registry key and a default value when they are missing, so later reads find them.
 */
using FFmpeg.NET;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace SimLink
{
    public class ScreenCaptureService
    {
        /// <summary>
        /// Overwritten by each StartScreenCapture call and read on every pass of its restart loop.
        /// </summary>
        public Acceleration SelectedAcceleration;
        public IPProtocol SelectedProtocol;
        public enum Acceleration
        {
            QSV,
            NVIDIA,
            CPU
        }
        public enum IPProtocol
        {
            UDP,
            TCP
        }

        /// <summary>
        /// Opens the key read-only and creates it if absent; a missing or non-string value is
        /// replaced by an empty string through a writable reopen, so the result is the stored
        /// address or "" and never null.
        /// </summary>
        public string InitializeAddress()
        {
            string selectedAddress = "";
            RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort");
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\KbPort");
            }
            selectedAddress = key.GetValue("ETCIPAddress") as string;
            if (selectedAddress == null)
            {
                key.Close();
                key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort", true);
                key.SetValue("ETCIPAddress", "");
                selectedAddress = "";
            }
            key.Close();
            if (!string.IsNullOrEmpty(selectedAddress))
            {
                return selectedAddress;
            }
            return "";
        }

        /// <summary>
        /// Same pattern as InitializeAddress with default "1316"; a stored empty string is left in
        /// the registry, but "1316" is returned for it.
        /// </summary>
        public string InitializePacketSize()
        {
            string packetSize = "1316";
            RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort");
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\KbPort");
            }
            packetSize = key.GetValue("PacketSize") as string;
            if (packetSize == null)
            {
                key.Close();
                key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort", true);
                key.SetValue("PacketSize", "1316");
                packetSize = "1316";
            }
            key.Close();
            if (!string.IsNullOrEmpty(packetSize))
            {
                return packetSize;
            }
            return "1316";
        }

        /// <summary>
        /// Null yields false; any whitespace or double quote yields true, because the values are
        /// interpolated into one command string where such characters would split or alter ffmpeg
        /// arguments.
        /// </summary>
        static bool ContainsUnsafeArgument(string value)
        {
            return value != null && value.Any(c => char.IsWhiteSpace(c) || c == '"');
        }

        public async Task StartScreenCapture(CancellationTokenSource cancelSource, string address, string fps, string resolution, int port, string packetSize, Acceleration selectedAcceleration, IPProtocol selectedProtocol, int offsetX, int offsetY, string videoSize)
        {
            // Port and offsets are ints and are not checked; on a hit the method returns without
            // starting ffmpeg.
            if (ContainsUnsafeArgument(address) || ContainsUnsafeArgument(fps) || ContainsUnsafeArgument(packetSize) || ContainsUnsafeArgument(videoSize))
            {
                return;
            }

            string offset = "";
            // Unless videoSize is the empty string, gdigrab captures a region, e.g. offsets 1920
            // and 0 with "1280x720" give "-offset_x 1920 -offset_y 0 -video_size 1280x720";
            // otherwise the whole desktop is grabbed.
            if (videoSize != "")
            {
                offset =
                    $"-offset_x {offsetX} -offset_y {offsetY} -video_size {videoSize}";

            }

            this.SelectedAcceleration = selectedAcceleration;
            this.SelectedProtocol = selectedProtocol;

            // ffmpeg.exe is expected next to the running assembly, the same path IsFfmpegExists
            // checks.
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\ffmpeg.exe";
            // The QSV and NVIDIA commands use the h264_qsv and h264_nvenc encoders and ignore fps;
            // only the CPU commands set -r and -framerate and cap bitrate between 1M and 4M. Each
            // command uses a 30-frame GOP.
            string commandQSV = $"-y -f gdigrab -fflags +genpts {offset} -i desktop " +
                   $"-c:v h264_qsv -profile:v baseline -g 30 " +
                   $"-f rtp rtp://{address}:{port}?pkt_size={packetSize}&rtcpport=13000";

            string commandQSVTCP = $"-y -f gdigrab -fflags +genpts {offset} -i desktop" +
                $" -c:v h264_qsv -profile:v baseline -g 30 -f mpegts tcp://{address}:{port}?pkt_size={packetSize}";

            string commandNVIDIA = $"-y  -hwaccel cuda -hwaccel_output_format cuda -f gdigrab -fflags +genpts {offset} -i desktop " +
                                   $"-c:v h264_nvenc -profile:v baseline -g 30 -f rtp rtp://{address}:{port}?pkt_size={packetSize}&rtcpport=13000";

            string commandNVIDIATCP = $"-y  -hwaccel cuda -hwaccel_output_format cuda -f gdigrab -fflags +genpts {offset} -i desktop" +
                $" -c:v h264_nvenc -profile:v baseline -g 30 -f mpegts tcp://{address}:{port}?pkt_size={packetSize}";


            string commandCPU = $"-y -f gdigrab {offset} -i desktop -r {fps} -framerate {fps} -threads 1 -c:v h264 -b:v 4M -maxrate 4M -minrate 1M " +
                                $"-profile:v baseline -g 30 -pix_fmt yuv420p -f rtp rtp://{address}:{port}?pkt_size={packetSize}&rtcpport=13000";

            string commandCPUTCP = $"-y -f gdigrab {offset} -i desktop -r {fps} -framerate {fps} -threads 1 -c:v h264 -b:v 4M -maxrate 4M -minrate 1M " +
                $"-profile:v baseline -g 30 -pix_fmt yuv420p -f mpegts tcp://{address}:{port}?pkt_size={packetSize}";
            Engine ffmpeg = new Engine(path);
            // Each ExecuteAsync is awaited, and when ffmpeg exits the loop starts it again with
            // the same command; the token is also passed to ExecuteAsync so a running process is
            // told to stop.
            while (!cancelSource.IsCancellationRequested)
            {
                if (this.SelectedAcceleration == Acceleration.QSV)
                {
                    Task task = null;
                    if (this.SelectedProtocol == IPProtocol.UDP)
                    {
                        task = ffmpeg.ExecuteAsync(commandQSV, cancelSource.Token);
                    }
                    else if (this.SelectedProtocol == IPProtocol.TCP)
                    {
                        task = ffmpeg.ExecuteAsync(commandQSVTCP, cancelSource.Token);
                    }
                    await task;
                } else if (this.SelectedAcceleration == Acceleration.NVIDIA)
                {
                    Task task = null;
                    if (this.SelectedProtocol == IPProtocol.UDP) {
                        task = ffmpeg.ExecuteAsync(commandNVIDIA, cancelSource.Token);
                    }
                    else if (selectedProtocol == IPProtocol.TCP)
                    {
                        task = ffmpeg.ExecuteAsync(commandNVIDIATCP, cancelSource.Token);
                    }
                    await task;
                } else if (this.SelectedAcceleration == Acceleration.CPU)
                {
                    Task task = null;
                    if (this.SelectedProtocol == IPProtocol.UDP) { 
                        task = ffmpeg.ExecuteAsync(commandCPU, cancelSource.Token);
                    }
                    else if (selectedProtocol == IPProtocol.TCP)
                    {
                        task = ffmpeg.ExecuteAsync(commandCPUTCP, cancelSource.Token);
                    }
                    await task;
                }


            }
        }
        /// <summary>
        /// Reports whether ffmpeg.exe is present at the path StartScreenCapture runs it from.
        /// </summary>
        public bool IsFfmpegExists()
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\ffmpeg.exe";
            if (File.Exists(path))
            {
                return true;
            }
            return false;
        }
        public string GetURL(string Address, bool getAddress = false)
        {
            Uri url;
            if (Uri.TryCreate(Address, UriKind.Absolute, out url) && (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps))
            {
                if ((url.Port == 443 && url.Scheme == "https" && !Address.Contains(":443"))
                    || (url.Port == 80 && url.Scheme == "http" && !Address.Contains(":80")))
                {
                    return null;
                }
                if (getAddress)
                {
                    return url.Authority;
                }
                else
                {
                    return url.Host;
                }
            }
            // For input that is not an http or https URL, getAddress returns it unchanged;
            // otherwise it is split on ':', so "host:5000" gives "host", "host" gives "host", and
            // "host:" gives null because the last part is empty.
            if (getAddress)
            {
                return Address;
            }
            List<string> addressParts = Address.Split(':').ToList();
            string ip = addressParts.FirstOrDefault();
            string port = addressParts.LastOrDefault();
            if (port == null || String.IsNullOrEmpty(port))
            {
                return null;
            }
            return ip;
        }
        /// <summary>
        /// An on switch gives "30", an off switch gives "15".
        /// </summary>
        public string GetFPS(ToggleSwitch FPSTS)
        {
            if (FPSTS.IsOn)
            {
                return "30";
            }
            else
            {
                return "15";
            }
        }
        /// <summary>
        /// Returns width:height strings, "1920:1080" when on and "1280:720" when off.
        /// </summary>
        public string GetResolution(ToggleSwitch ResolutionTS)
        {
            if (ResolutionTS.IsOn)
            {
                return "1920:1080";
            }
            else
            {
                return "1280:720";
            }
        }
    }
}
