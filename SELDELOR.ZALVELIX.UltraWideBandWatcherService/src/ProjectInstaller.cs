using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace SELDELOR.ZALVELIX.UltraWideBandWatcherService
{
    /// <summary>
    /// Constructs and properly configures the Ultra Wide Band Watcher service for installation.
    /// Is executed when the installutil command is executed.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        #region Fields

        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller ultraWideBandWatcherServiceInstaller;

        #endregion


        #region Construction and Destruction

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Event handler for the service been installed.
        /// Immediately initiates a startup of the service, instead of rebooting to start the service.
        /// </summary>
        /// <param name="sender">Object that invoked the function</param>
        /// <param name="e">Event arguments</param>
        private void ultraWideBandWatcherServiceInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            // The controller looks the service up by the installer's ServiceName, so this must
            // stay the same string or the start after install will target a service that does not
            // exist.
            using (var serviceController = new ServiceController(ultraWideBandWatcherServiceInstaller.ServiceName))
            {
                // Start only sends the start request and does not wait for the service to reach
                // Running.
                serviceController.Start();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">If it's safe to dispose of managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when called from Dispose(), not from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            // The base class releases the child installers added in InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize service before running the service.
        /// </summary>
        private void InitializeComponent()
        {
            serviceProcessInstaller1 = new ServiceProcessInstaller();
            ultraWideBandWatcherServiceInstaller = new ServiceInstaller();
            //
            // serviceProcessInstaller1
            //
            serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            serviceProcessInstaller1.Installers.AddRange(new Installer[] {
            ultraWideBandWatcherServiceInstaller});
            serviceProcessInstaller1.Password = null;
            serviceProcessInstaller1.Username = null;
            //
            // ultraWideBandWatcherServiceInstaller
            //
            ultraWideBandWatcherServiceInstaller.Description = "Read tag generated from Morgan\'s python script";
            ultraWideBandWatcherServiceInstaller.DisplayName = "SELDELOR ABBY Ultra Wide Band Watcher Service";
            ultraWideBandWatcherServiceInstaller.ServiceName = "UltraWideBandWatcherService";
            ultraWideBandWatcherServiceInstaller.ServicesDependedOn = new string[] {
            "MSMQ",
            "StateMachineService"};
            ultraWideBandWatcherServiceInstaller.StartType = ServiceStartMode.Automatic;
            ultraWideBandWatcherServiceInstaller.AfterInstall += new InstallEventHandler(ultraWideBandWatcherServiceInstaller_AfterInstall);
            //
            // ProjectInstaller
            //
            Installers.AddRange(new Installer[] {
            serviceProcessInstaller1});
        }

        #endregion
    }
}
