/*
 * Named constants shared across the program. They cover app and solution names, default config and
 * container ids, container name prefixes, relative folder names for content and deployments, and
 * control style and control type codes.
 */
namespace SELDELOR.Abby.Shared
{
    public static class AppSettings
    {
        public const string Namespace = "SELDELOR.Abby";
        public const string SolutionName = "SELDELOR.Abby.Kiosk";
        public const string DisplayAppName = "Kiosk";
    }
    
    public static class ConfigId
    {
        public const int Default = 1;
    }

    public static class ContainerId
    {
        public const int SharedLibrary = 1;
    }

    public static class ContainerPrefix
    {
        public const string Kiosk = "k-";
        public const string Resident = "r-";
    }

    public static class ContentPath
    {
        public const string Root = "Content";
        public const string Ambient = "Ambient";
        public const string Media = "Media";
        public const string SlideShow = @"SlideShow";
        /// <summary>
        /// Nested under SlideShow, so combining Root with this on Windows gives
        /// Content\SlideShow\Caregiver.
        /// </summary>
        public const string SlideShowCaregiver = @"SlideShow\Caregiver";
        public const string OffScreen = "OffScreen";
        public const string Caregiver = "Caregiver";
        public const string BlankPage = @"_Common\blank.html";
    }

    public static class ControlStyleTypeId
    {
        /// <summary>
        /// Same short type as ControlStyleTypeMessage.Id. Activation is 0, so an unset Id reads as
        /// Activation.
        /// </summary>
        public const short Activation = 0;
        public const short OnOff = 1;
        public const short OnOnly = 2;
        public const short OffOnly = 3;
    }

    public static class ControlTypeId
    {
        public const int Control0 = 0;
        public const int Control1 = 1;
    }

    public static class DeploymentPath
    {
        public const string Root = "Deployments";
        public const string UI = "UI";
        public const string Display = "Display";
        public const string Content = "Content";
        public const string Activities = "Activities";
        public const string Version = "1.0.0.0";
    }
}
