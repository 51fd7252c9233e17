using System.ServiceModel;
using System.Windows;

namespace ObleRia
{
    /// <summary>
    /// Starts with the Initialization window, whose closing opens MainWindow. Closing a window
    /// never ends the program: MainWindow hides to the tray, and only its exits call Shutdown.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The web service published in this process by "Опубликовать"; null until then.
        /// </summary>
        public static ServiceHost host;

        /// <summary>
        /// Checks the exchange folder; started by the Initialization window after the settings are read.
        /// </summary>
        public static System.Threading.Timer exchangeTimer;
    }
}
