/*
 * Names the media folders under a root folder on the program's drive. Profiles, SharedLibrary and
 * EventLog are relative names.
 */
using System.IO;

namespace SELDELOR.Abby.Shared
{
    public static class MediaSourcePath
    {
        public const string Profiles = @"Profiles";
        public const string SharedLibrary = @"SharedLibrary";
        public const string EventLog = @"EventLog";
        public static string MediaFolder = "_aatabbymedia";
        /// <summary>
        /// Static initializers run in textual order, so MediaFolder is already set here; a base
        /// folder on C: gives C:\_aatabbymedia.
        /// </summary>
        public static string MediaRoot = Path.Combine(AppPath.RootDrive, MediaFolder);
    }
}
