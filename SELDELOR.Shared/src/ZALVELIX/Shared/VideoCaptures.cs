/*
 * Provides one shared folder path, "VideoCaptures", under AppPath.RootDrive.
 */
using SELDELOR.Abby.Shared;
using System.IO;

namespace SELDELOR.ZALVELIX.Shared
{
    public static class VideoCaptures
    {
      /// <summary>
      /// Computed once, when the class is first initialized.
      /// </summary>
      public static string RootPath = Path.Combine(AppPath.RootDrive, "VideoCaptures");
    }
}
