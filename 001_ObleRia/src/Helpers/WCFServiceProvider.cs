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
            Uri baseAddress = new Uri("http://" + ipAddress + ":" + port.ToString());
            EndpointAddress endpointAddress = new EndpointAddress(baseAddress);
            WebHttpBinding binding = new WebHttpBinding();
            binding.Name = "BasicHttpBinding_IConfidentialInterview";
            binding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            binding.TransferMode = TransferMode.Streamed;
            binding.MaxReceivedMessageSize = 104857600;
            binding.MaxBufferPoolSize = 5242880;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            App.host = new ServiceHost(typeof(JalvaNixService), baseAddress);
            var serviceEndpoint = App.host.AddServiceEndpoint(typeof(IJalvaNix), binding, "");
            App.host.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;           
            App.host.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new ServiceAuthenticator(username, password);
            System.ServiceModel.Description.WebHttpBehavior behavior = new System.ServiceModel.Description.WebHttpBehavior();
            behavior.DefaultBodyStyle = WebMessageBodyStyle.Bare;           
            behavior.DefaultOutgoingResponseFormat = WebMessageFormat.Json;
            behavior.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
            serviceEndpoint.EndpointBehaviors.Add(behavior);
            App.host.Open();            
        }

        public static void StopWCFServer()
        {
            if (App.host != null)
            {                
                App.host.Close();
            }
        }
    }
}
