using System.Threading;
using LaerdalSimulatorAPI;
using SimLink;
using SimulationEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// This collection makes xunit pass in the one shared Engine fixture and keeps these tests from
    /// running at the same time as other tests that use its fixed port.
    /// </summary>
    [Collection(SimulationEngineCollection.Name)]
    public class MainViewModelTests
    {
        private readonly Engine engine;

        public MainViewModelTests(Engine engine)
        {
            this.engine = engine;
        }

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

            // The change arrives asynchronously, so the test waits up to five seconds for it; a
            // timeout fails here rather than in a later assertion.
            Assert.True(pauseTextChanged.Wait(5000));
            Assert.True(viewModel.IsPaused);
            Assert.Equal("Resume session", viewModel.PauseText);
        }

        // A change typed into the engine reaches the connected manikin's parameter once its data is processed;
        // closing disconnects.
        [Fact]
        public void PauseSentByTheEngineReachesTheConnectedSession()
        {
            IManikin manikin = Tools.CreateManikin();
            Assert.True(manikin.Connect("127.0.0.1"));
            MainViewModel viewModel = new MainViewModel(manikin, "Test");
            ManualResetEventSlim paused = new ManualResetEventSlim();
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsPaused")
                {
                    paused.Set();
                }
            };

            // Take stores the parameter and sends "set Pause Simulation=true" to every connected
            // client, including the manikin connected above.
            engine.Take("Pause Simulation=true");

            Assert.True(paused.Wait(5000));
            Assert.True(viewModel.IsPaused);
            Assert.Equal(ManikinNameEnum.SimMan3G, manikin.GetManikinType());
            viewModel.CloseCommand.Execute(null);
            Assert.False(manikin.IsConnected);
        }
    }
}
