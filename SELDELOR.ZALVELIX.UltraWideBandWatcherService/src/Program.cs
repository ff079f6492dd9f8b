using System;
using System.Configuration.Install;
using System.Diagnostics.CodeAnalysis;
using System.ServiceProcess;
using System.Reflection;

namespace SELDELOR.ZALVELIX.UltraWideBandWatcherService
{
    /// <summary>
    /// The entry point for the service.
    /// If the startup argument starts with the '/' character it indicates a need to install or uninstall the service using the installutil app.
    /// If there are no arguments upon startup, the service is expecting to be run.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class Program
    {
        #region Methods

        /// <summary>
        /// The main entry point for the application.
        /// The process is to uninstall or install the service so that all installed variables properly reflect the updated service.
        /// </summary>
        /// <param name="args">Arguments provided by the developer that actual run the service install or uninstaller.</param>
        private static void Main(string[] args)
        {
            // Any argument other than /i or /u, such as one passed from a debugger, does nothing,
            // and the process exits without running the service.
            if (args.Length > 0)
            {
                //Service application was expeditiously run with standard windows args to install this as a service.
                //If the args are issued from within VS, it does not cause a service install / uninstall as long as the arg doesn't begin with the '/' token that the installutil will add when called properly
                if (args[0].Equals("/i", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Passing only the assembly path installs. This runs ProjectInstaller, which
                    // also starts the service afterwards.
                    ManagedInstallerClass.InstallHelper(new[] { Assembly.GetExecutingAssembly().Location });
                }
                else if (args[0].Equals("/u", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The leading "/u" makes InstallHelper uninstall instead.
                    ManagedInstallerClass.InstallHelper(new[] { "/u", Assembly.GetExecutingAssembly().Location });
                }
            }
            else
            {
                //No args, activate as a service.
                var servicesToRun = new ServiceBase[]
                {
                    new UltraWideBandWatcherService()
                };

                // Run blocks until the services stop. It expects to be launched by the Service
                // Control Manager.
                ServiceBase.Run(servicesToRun);
            }
        }

        #endregion
    }
}
