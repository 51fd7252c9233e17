/*
 * Lets InstallUtil register the service under the LocalSystem account with automatic start, using
 * FenroRiaService.NAME as both its service and display name, which must match the ServiceName set
 * in the service's constructor.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace FenroRia_Service
{
    /// <summary>
    /// Установщик службы для InstallUtil
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller { ServiceName = FenroRiaService.NAME, DisplayName = FenroRiaService.NAME, StartType = ServiceStartMode.Automatic });
        }
    }
}
