using System;
using System.Collections.Generic;
using System.Diagnostics;
using DaltaRix;
using Xunit;

namespace Tests
{
    public class ToolsTests
    {
        // A listed process that has already ended (the old instance finished shutting down) is
        // no longer running, so killing the list succeeds.
        [Fact]
        public void KillProcessesSucceedsForAProcessThatHasAlreadyExited()
        {
            int pid;
            using (var process = Process.Start(new ProcessStartInfo("hostname") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                pid = process.Id;
            }

            Assert.True(DaltaRix.Tools.Tools.KillProcesses(new List<int> { pid }));
        }

        // The type is named in full, as Assembly.GetType wants it. The lookup loads the DLLs of
        // the working directory (the output folder), so it runs in a domain of its own that loads
        // them from there and not from xunit's shadow copies (a second copy of DaltaRix.dll in
        // xunit's domain brings the host down under Mono).
        [Fact]
        public void StringEnumFromIntNamesTheValueOfAnEnumInANamespace()
        {
            var domain = AppDomain.CreateDomain("enum lookup", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.DoCallBack(NameSimMan3G);

                Assert.Equal(ManikinNameEnum.SimMan3G.ToString(), domain.GetData("name"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void NameSimMan3G()
        {
            AppDomain.CurrentDomain.SetData("name", DaltaRix.Tools.Tools.GetStringEnumFromInt((int)ManikinNameEnum.SimMan3G, typeof(ManikinNameEnum).FullName));
        }
    }
}
