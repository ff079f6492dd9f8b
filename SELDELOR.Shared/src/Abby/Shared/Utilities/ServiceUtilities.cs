/*
 * Checks for, installs and removes the program's Windows services. Each ServiceType maps through
 * GetServiceName to a service name. IsInstalled looks that name up among the machine's services.
 * Install runs the matching SELDELOR.Abby.<name>.exe with /i or /u and waits for it to finish,
 * returning null on success or an error message.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.IO;

namespace SELDELOR.Abby.Shared.Utilities
{

    public class ServiceUtilities
    {
        /// <summary>
        /// StateMachine, Controller and KeepIISAlive take 0, 1 and 2, while Sync is fixed at 5.
        /// Casting 3 or 4 to this type gives a value that GetServiceName maps to an empty string.
        /// </summary>
        public enum ServiceType
        {
            StateMachine,
            Controller,
            KeepIISAlive,
            Sync = 5,
        }

        public static bool IsInstalled(ServiceType type)
        {
            // Name MUST match one of ServiceController classes as Service.ServiceName
            var ctrl = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == GetServiceName(type));
            return ctrl != null;
        }

        public static string Install(ServiceType type, string path, bool install)
        {
            try
            {
                var rootDrive = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
                // E.g. Sync with path Services on drive C: gives
                // C:\Services\SELDELOR.Abby.SyncService.exe.
                var fullPath = Path.Combine(rootDrive, path, "SELDELOR.Abby." + GetServiceName(type) + ".exe");
                var action = install ? "/i" : "/u";

                using var process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = fullPath,
                        Arguments = action
                    }
                };

                process.Start();
                // Blocks until the exe exits, so when Install returns, the install or removal step
                // has finished.
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one, else the outer message.
                // Any non-null string tells the caller the call failed.
                return ex.InnerException?.Message ?? ex.Message;
            }
            return null;
        }

        private static string GetServiceName(ServiceType type)
        {
            switch (type)
            {
                case ServiceType.StateMachine:
                    return "StateMachineService";
                case ServiceType.Controller:
                    return "ControllerService";
                case ServiceType.KeepIISAlive:
                    return "KeepIISAliveService";
                case ServiceType.Sync:
                    return "SyncService";
                default:
                    return string.Empty;
            }
        }
    }
}
