/*
 * Starts ScreenCaptureService's capture with a fake ffmpeg script that records its command line to
 * a file and then sleeps. It checks the arguments built for each encoder and transport and that
 * cancelling ends the capture task. It also checks that an argument with white space starts
 * nothing and that the server address and packet size are read back from the registry. The
 * constructor writes the script and clears the arguments file before each test, and Dispose
 * removes both.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using SimLink;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs under Mono with MONO_IOMAP=all, which maps the backslash in the service's "...\ffmpeg.exe".
    /// </summary>
    public class ScreenCaptureServiceTests : IDisposable
    {
        // A stand-in for ffmpeg.exe next to SimLink's assembly: it writes its arguments to a file and then
        // runs until it is ended.
        private static readonly string folder = Path.GetDirectoryName(typeof(ScreenCaptureService).Assembly.Location);
        private static readonly string fakeFfmpeg = Path.Combine(folder, "ffmpeg.exe");
        private static readonly string argumentsFile = Path.Combine(folder, "ffmpeg-arguments.txt");

        public ScreenCaptureServiceTests()
        {
            // The script appends its arguments with echo, which ends the line with a newline, and
            // exec replaces the shell with sleep so the started process is the one that keeps
            // running.
            File.WriteAllText(fakeFfmpeg, "#!/bin/sh\necho \"$@\" >> \"$(dirname \"$0\")/ffmpeg-arguments.txt\"\nexec sleep 60\n");
            // chmod +x makes the script executable so that it can be started as ffmpeg.exe.
            Process.Start("chmod", "+x \"" + fakeFfmpeg + "\"").WaitForExit();
            // A file left by an earlier test would otherwise satisfy WaitForArguments at once.
            File.Delete(argumentsFile);
        }

        public void Dispose()
        {
            File.Delete(fakeFfmpeg);
            File.Delete(argumentsFile);
        }

        [Theory]
        [InlineData(ScreenCaptureService.Acceleration.QSV, ScreenCaptureService.IPProtocol.UDP, "-c:v h264_qsv", "-f rtp rtp://127.0.0.1:13250?pkt_size=1316&rtcpport=13000")]
        [InlineData(ScreenCaptureService.Acceleration.QSV, ScreenCaptureService.IPProtocol.TCP, "-c:v h264_qsv", "-f mpegts tcp://127.0.0.1:13250?pkt_size=1316")]
        [InlineData(ScreenCaptureService.Acceleration.NVIDIA, ScreenCaptureService.IPProtocol.UDP, "-c:v h264_nvenc", "-f rtp rtp://127.0.0.1:13250?pkt_size=1316&rtcpport=13000")]
        [InlineData(ScreenCaptureService.Acceleration.NVIDIA, ScreenCaptureService.IPProtocol.TCP, "-c:v h264_nvenc", "-f mpegts tcp://127.0.0.1:13250?pkt_size=1316")]
        [InlineData(ScreenCaptureService.Acceleration.CPU, ScreenCaptureService.IPProtocol.UDP, "-framerate 15 -threads 1 -c:v h264 -b:v 4M", "-f rtp rtp://127.0.0.1:13250?pkt_size=1316&rtcpport=13000")]
        [InlineData(ScreenCaptureService.Acceleration.CPU, ScreenCaptureService.IPProtocol.TCP, "-framerate 15 -threads 1 -c:v h264 -b:v 4M", "-f mpegts tcp://127.0.0.1:13250?pkt_size=1316")]
        public async Task CaptureRunsFfmpegForTheChosenEncoderAndTransportUntilCancelled(ScreenCaptureService.Acceleration acceleration,
            ScreenCaptureService.IPProtocol protocol, string encoder, string destination)
        {
            CancellationTokenSource cancelSource = new CancellationTokenSource();

            // Port 13250, packet size 1316, offsets 1920 and 0, and size 1280x720 reappear in the
            // arguments expected below.
            Task capture = new ScreenCaptureService().StartScreenCapture(cancelSource, "127.0.0.1", "15", "1280:720", 13250, "1316",
                acceleration, protocol, 1920, 0, "1280x720");
            string arguments = WaitForArguments();
            cancelSource.Cancel();

            // WhenAny returns the capture task only if it finishes within 10 seconds of the
            // cancel, well before the script's 60-second sleep would end by itself.
            Assert.Same(capture, await Task.WhenAny(capture, Task.Delay(10000)));
            Assert.StartsWith("-y ", arguments);
            Assert.Contains("-f gdigrab", arguments);
            Assert.Contains("-offset_x 1920 -offset_y 0 -video_size 1280x720 -i desktop", arguments);
            Assert.Contains(encoder, arguments);
            // TrimEnd drops the newline that echo wrote after the last argument.
            Assert.EndsWith(destination, arguments.TrimEnd());
        }

        [Fact]
        public void CaptureWithWhiteSpaceInAnArgumentStartsNothing()
        {
            // The address holds spaces and a second -i option.
            Task capture = new ScreenCaptureService().StartScreenCapture(new CancellationTokenSource(), "127.0.0.1 -i evil", "15", "1280:720",
                13250, "1316", ScreenCaptureService.Acceleration.CPU, ScreenCaptureService.IPProtocol.UDP, 0, 0, "");

            // The task is already complete on return and no arguments file exists, so no process
            // was started.
            Assert.True(capture.IsCompleted);
            Assert.False(File.Exists(argumentsFile));
        }

        // The main window saves both values under HKCU\SOFTWARE\KbPort (GOBtn_Click, SetPacketSizeButton_Click);
        // on the next start the service reads them back, and on a first start it gives the defaults.
        [Fact]
        public void SavedServerAddressAndPacketSizeAreReadBack()
        {
            // The key must not exist beforehand, so the first reads see a first start.
            Assert.Null(Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort"));
            try
            {
                ScreenCaptureService service = new ScreenCaptureService();
                Assert.Equal("", service.InitializeAddress());
                Assert.Equal("1316", service.InitializePacketSize());

                // OpenSubKey gives null for a missing key, so this step relies on the reads above
                // having left the key in place.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\KbPort", true))
                {
                    key.SetValue("ETCIPAddress", "127.0.0.1");
                    key.SetValue("PacketSize", "1200");
                }

                Assert.Equal("127.0.0.1", service.InitializeAddress());
                Assert.Equal("1200", service.InitializePacketSize());
            }
            finally
            {
                // Passing false keeps the cleanup from throwing when the key was never made.
                Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\KbPort", false);
            }
        }

        private static string WaitForArguments()
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (waited.ElapsedMilliseconds < 10000)
            {
                // A file that ends in a newline means echo has finished writing the whole line.
                if (File.Exists(argumentsFile) && File.ReadAllText(argumentsFile).EndsWith("\n"))
                {
                    return File.ReadAllText(argumentsFile);
                }
                Thread.Sleep(50);
            }
            // Ten seconds without a complete line fails the test.
            throw new TimeoutException("The stand-in ffmpeg was not started.");
        }
    }
}
