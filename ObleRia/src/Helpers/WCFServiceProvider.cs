/*
 * Starts and stops the shared service host: StartWCFServer opens it with the address, port and
 * credentials from application settings and stores it in App.host; StopWCFServer closes it if set.
 */
using SolriFen;
using JalvaNix;
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ObleRia.Helpers
{
    public class WCFServiceProvider
    {
        public static void StartWCFServer()
        {
            string ipAddress = SolriFen.Properties.Settings.Default.WEBSERVICE_IP;
            int port = SolriFen.Properties.Settings.Default.WEBSERVICE_PORT;
            string username = SolriFen.Properties.Settings.Default.WEBSERVICE_USERNAME;
            string password = SolriFen.Properties.Settings.Default.WEBSERVICE_PASSWORD;
            App.host = JalvaNixHost.Open(ipAddress, port, username, password);
        }

        public static void StopWCFServer()
        {
            // Skips the close when the host was never opened, which makes stop safe to call before
            // start.
            if (App.host != null)
            {                
                App.host.Close();
            }
        }
    }
}
