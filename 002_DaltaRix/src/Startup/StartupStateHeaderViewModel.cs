/*
 * Provides the picture and display name for a manikin type to a bound header. Setting ManikinType
 * looks both up through Simulator's helpers and raises change notifications for all three
 * properties.
 */
using System.Windows.Media.Imaging;
using Lleap.Ui.Base.Bases;
using DaltaRix.SimulatorDiscovery;

namespace DaltaRix.Startup
{
    public class StartupStateHeaderViewModel : PropertyChangedBase
    {
        #region Fields

        private BitmapImage picture;
        public BitmapImage Picture
        {
            get { return picture; }
            set
            {
                if (picture == value)
                    return;
                picture = value;
                NotifyPropertyChanged(() => Picture);
            }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;
                text = value;
                NotifyPropertyChanged(() => Text);
            }
        }

        private ManikinNameEnum manikinType;
        public ManikinNameEnum ManikinType
        {
            get { return manikinType; }
            set
            {
                // Assigning the current type returns here, so the lookup is not repeated.
                if (manikinType == value)
                    return;
                manikinType = value;
                NotifyPropertyChanged(() => ManikinType);
                Update();
            }
        }
        #endregion

        #region Private methods
        private void Update()
        {
            // Writes the backing fields directly, bypassing the equality checks in the Picture and
            // Text setters, then raises both notifications itself. A Picture or Text assigned
            // earlier is replaced on the next type change.
            picture = Simulator.GetImageSourceByManikinType(manikinType, true);
            text = Simulator.GetManikinDisplayName(manikinType);

            NotifyPropertyChanged(() => Picture);
            NotifyPropertyChanged(() => Text);
        }
        #endregion      
    }
}
