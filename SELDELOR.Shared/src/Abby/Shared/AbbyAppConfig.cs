/*
 * Holds fixed settings shared across the app: a 1920 by 1080 screen size, repository folder names,
 * the path of the sync executable and the names of four services.
 */
namespace SELDELOR.Abby.Shared {
    public static class ScreenSize {
        public const int Width = 1920;
        public const int Height = 1080;
    }
}

namespace SELDELOR.Abby.Shared {
    public static class RepoPath {
        public const string UI = "UI";
        public const string Content = "Content";
        public const string Activities = "Activities";
    }
}

namespace SELDELOR.Abby.Shared {
    public static class ServicePath {
        /// <summary>
        /// The absolute path includes a drive and a version folder, so installing elsewhere means
        /// changing this constant.
        /// </summary>
        public const string Sync = @"C:\Deployments\Install\Assembly\Sync\1.0.0.0\SELDELOR.Abby.Sync.exe";
    }
}

namespace SELDELOR.Abby.Shared {
    public static class ServiceName {
        public const string StateMachine = "StateMachineService";
        public const string Controller = "ControllerService";
        public const string KeepIISAlive = "KeepIISAliveService";
        public const string Sync = "SyncService";
    }
}
