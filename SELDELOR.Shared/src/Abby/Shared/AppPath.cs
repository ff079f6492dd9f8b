/*
 * Locates the running program: its base folder and that folder's drive root.
 */
using System;
using System.IO;

namespace SELDELOR.Abby.Shared
{
    public static class AppPath
    {
        public static string RootDrive = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
        public static string RootFolder = AppDomain.CurrentDomain.BaseDirectory;
    }
}
