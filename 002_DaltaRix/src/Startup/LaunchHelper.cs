/*
 * Holds the launch mode, None or HPCPR, on one shared instance that Get creates on first use; the
 * mode starts as None until a caller sets it.
 */
using System.Windows;
using ObsaVex;

namespace DaltaRix.Startup
{
    public class LaunchHelper
    {
        public ApplicationLaunchModeEnum ApplicationLaunchMode;

        public enum ApplicationLaunchModeEnum
        {
            None,
            HPCPR
        }

        private static LaunchHelper instance;

        public static LaunchHelper Get()
        {
            if (instance == null)
            {
                instance = new LaunchHelper();
            }
            return instance;
        }

        public LaunchHelper()
        {
        }
    }
}
