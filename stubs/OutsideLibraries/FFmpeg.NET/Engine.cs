// Stand-in for the FFmpeg.NET (xFFmpeg.NET) library (not served by any registry here): runs the ffmpeg
// executable it is given with a command line.
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace FFmpeg.NET
{
    public class Engine
    {
        private readonly string ffmpegPath;

        public Engine(string ffmpegPath)
        {
            this.ffmpegPath = ffmpegPath;
        }

        /// <summary>
        /// Starts ffmpeg with the arguments and completes when it exits. Cancelling the token ends the
        /// process, which completes the task.
        /// </summary>
        public async Task ExecuteAsync(string arguments, CancellationToken cancellationToken)
        {
            TaskCompletionSource<bool> exited = new TaskCompletionSource<bool>();
            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo(ffmpegPath, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                process.EnableRaisingEvents = true;
                process.Exited += (sender, e) => exited.TrySetResult(true);
                process.Start();
                using (cancellationToken.Register(() => Kill(process)))
                {
                    await exited.Task;
                }
            }
        }

        private static void Kill(Process process)
        {
            try
            {
                process.Kill();
            }
            catch (System.InvalidOperationException)
            {
                // The process has already exited.
            }
        }
    }
}
