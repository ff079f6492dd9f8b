/*
 * Registers ControllerService to run as LocalSystem, start automatically and depend on MSMQ and
 * StateMachineService, and starts it once installation finishes.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace SELDELOR.Abby.ControllerService;

[RunInstaller(true)]
public class ProjectInstaller : Installer
{
    private readonly IContainer components = null;
    private ServiceInstaller controllerServiceInstaller;
    private ServiceProcessInstaller serviceProcessInstaller1;

    public ProjectInstaller()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Starts the service at once after installation, instead of waiting for the next boot.
    /// </summary>
    private void controllerServiceInstaller_AfterInstall(object sender, InstallEventArgs e)
    {
        using (var sc = new ServiceController(controllerServiceInstaller.ServiceName))
        {
            sc.Start();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
        serviceProcessInstaller1 = new ServiceProcessInstaller();
        controllerServiceInstaller = new ServiceInstaller();
        // 
        // serviceProcessInstaller1
        // 
        serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
        serviceProcessInstaller1.Installers.AddRange(new Installer[]
        {
            controllerServiceInstaller
        });
        serviceProcessInstaller1.Password = null;
        serviceProcessInstaller1.Username = null;
        // 
        // controllerServiceInstaller
        // 
        controllerServiceInstaller.Description =
            "Processes all controller change events and emits them to the State Machine Service";
        controllerServiceInstaller.DisplayName = "SELDELOR Abby Controller Service";
        controllerServiceInstaller.ServiceName = "ControllerService";
        controllerServiceInstaller.ServicesDependedOn = new[]
        {
            "MSMQ", "StateMachineService"
        };
        controllerServiceInstaller.StartType = ServiceStartMode.Automatic;
        controllerServiceInstaller.AfterInstall += controllerServiceInstaller_AfterInstall;
        // 
        // ProjectInstaller
        // 
        Installers.AddRange(new Installer[]
        {
            serviceProcessInstaller1
        });
    }

    #endregion
}
