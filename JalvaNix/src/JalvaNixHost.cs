/*
 * Builds and opens the web service host that both the desktop program and the Windows service use.
 * It combines a plain HTTP base address made from the IP and port, a streamed WebHttpBinding whose
 * Basic credentials ServiceAuthenticator checks against the one given username and password, and
 * unwrapped JSON bodies. The caller receives the opened host and must close it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace JalvaNix
{
    /// <summary>
    /// Публикация веб-сервиса: общая для программы администратора и службы FenroRia
    /// </summary>
    public class JalvaNixHost
    {
        public static ServiceHost Open(string ipAddress, int port, string username, string password)
        {
            Uri baseAddress = new Uri("http://" + ipAddress + ":" + port.ToString());
            WebHttpBinding binding = new WebHttpBinding();
            binding.Name = "WebHttpBinding_IJalvaNix";
            binding.Security.Mode = WebHttpSecurityMode.TransportCredentialOnly;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            binding.TransferMode = TransferMode.Streamed;
            // 104857600 bytes is 100 MiB, the largest request body accepted.
            binding.MaxReceivedMessageSize = 104857600;
            binding.MaxBufferPoolSize = 5242880;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            ServiceHost host = new ServiceHost(typeof(JalvaNixService), baseAddress);
            var serviceEndpoint = host.AddServiceEndpoint(typeof(IJalvaNix), binding, "");
            host.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
            host.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new ServiceAuthenticator(username, password);
            System.ServiceModel.Description.WebHttpBehavior behavior = new System.ServiceModel.Description.WebHttpBehavior();
            behavior.DefaultBodyStyle = WebMessageBodyStyle.Bare;
            behavior.DefaultOutgoingResponseFormat = WebMessageFormat.Json;
            behavior.DefaultOutgoingRequestFormat = WebMessageFormat.Json;
            serviceEndpoint.EndpointBehaviors.Add(behavior);
            // Open throws if the port is already taken or the process may not listen on that URL,
            // and then no host is returned.
            host.Open();
            return host;
        }
    }
}
