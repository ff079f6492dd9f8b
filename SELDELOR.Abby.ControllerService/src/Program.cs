/*
 * Runs the service when started with no arguments. A first argument of /i installs this executable
 * and /u uninstalls it, ignoring case, through the assembly's installer classes. Any other first
 * argument exits without doing anything.
 */
using System;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;

namespace SELDELOR.Abby.ControllerService;

internal static class Program
{
    /// <summary>
    ///     The main entry point for the application.
    /// </summary>
    private static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            if (args[0].Equals("/i", StringComparison.InvariantCultureIgnoreCase))
            {
                ManagedInstallerClass.InstallHelper(new[]
                    { Assembly.GetExecutingAssembly().Location });
                return;
            }

            if (args[0].Equals("/u", StringComparison.InvariantCultureIgnoreCase))
            {
                ManagedInstallerClass.InstallHelper(new[]
                    { "/u", Assembly.GetExecutingAssembly().Location });
                return;
            }
        }
        else
        {
            // ServiceBase.Run blocks until the service stops.
            ServiceBase.Run(new ServiceBase[]
            {
                new ControllerService()
            });
        }
    }
}
