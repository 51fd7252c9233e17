/*
 * Runs the web service as a Windows service, with no desktop program needed. OnStart reads the
 * license file, checks the program folders, loads the service's own settings file and opens the
 * host with the address, port and Basic credentials from that file. OnStop closes that host. The
 * host field is what links the two calls, and it stays null if OnStart throws before Open returns.
 */
using JalvaNix;
using SolriFen.Core;
using SolriFen.Helpers;
using System;
using System.ServiceModel;
using System.ServiceProcess;

namespace FenroRia_Service
{
    /// <summary>
    /// Служба Windows "FenroRia": публикует веб-сервис без программы администратора
    /// </summary>
    public class FenroRiaService : ServiceBase
    {
        public const string NAME = "FenroRia";

        private ServiceHost host;

        public FenroRiaService()
        {
            ServiceName = NAME;
        }

        public static void Main()
        {
            Run(new FenroRiaService());
        }

        protected override void OnStart(string[] args)
        {
            License.ReadLicenseFile(Constants.LICENSE_FILE);
            Core.CheckDirs();
            LocalSettings settings = new LocalSettings(LocalSettings.SERVICE_SETTINGS);
            settings.Load();
            host = JalvaNixHost.Open(settings.WebServiceAddress, Utils.stringToInt(settings.WebServicePort),
                settings.WebServiceUsername, settings.WebServicePassword);
        }

        protected override void OnStop()
        {
            host?.Close();
        }
    }
}
