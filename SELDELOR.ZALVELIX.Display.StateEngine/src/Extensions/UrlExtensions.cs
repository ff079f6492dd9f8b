using System;
using System.IO;

namespace SELDELOR.ZALVELIX.Display.StateEngine.Extensions
{
    public static class UrlExtensions
    {
        /// <summary>
        /// The URL the browser loads a media file from: a file path becomes its file:// URL (spaces and other
        /// characters escaped); a URL stays as it is.
        /// </summary>
        public static string ToUrl(this string path)
        {
            return Uri.TryCreate(path, UriKind.Absolute, out var uri) && !uri.IsFile ? path : new Uri(Path.GetFullPath(path)).AbsoluteUri;
        }
    }
}
