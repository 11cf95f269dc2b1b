using System.Threading;
using LaerdalSimulatorAPI;
using SimLink;
using Xunit;

namespace Tests
{
    public class MainViewModelTests
    {
        // The pause command triggers the pause event; once the manikin's data is processed, the button text
        // (from the program's resources) turns to resuming.
        [Fact]
        public void PauseCommandPausesTheSessionAndOffersToResume()
        {
            MainViewModel viewModel = new MainViewModel(Tools.CreateManikin(), "Test");
            ManualResetEventSlim pauseTextChanged = new ManualResetEventSlim();
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "PauseText")
                {
                    pauseTextChanged.Set();
                }
            };
            Assert.Equal("Pause session", viewModel.PauseText);

            viewModel.PauseToggleCommand.Execute(null);

            Assert.True(pauseTextChanged.Wait(5000));
            Assert.True(viewModel.IsPaused);
            Assert.Equal("Resume session", viewModel.PauseText);
        }
    }
}
