/*
 * Holds the media player's default volume level, set to 70.
 */
namespace SELDELOR.Abby.Shared
{
    public static class MediaPlayerControl
    {
        public static int DefaultVolume = 70;
    }
}
