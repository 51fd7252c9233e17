using System.Drawing;

namespace ObleRia.Properties
{
    /// <summary>
    /// The program's resources: the tray icon, embedded from src/Resources (a blank placeholder).
    /// </summary>
    internal class Resources
    {
        internal static Icon ic_launcher_trade_mini
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("ObleRia.Resources.ic_launcher_trade_mini.ico")); }
        }
    }
}
