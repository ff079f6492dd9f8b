/*
 * Exposes one fixed 1920 by 1080 screen size as shared constants.
 */
namespace SELDELOR.ZALVELIX.Shared
{
    public static class ScreenSize
    {
        /// <summary>
        /// Being const, these values are compiled into every calling assembly.
        /// </summary>
        public const int Width = 1920, Height = 1080;
    }
}
