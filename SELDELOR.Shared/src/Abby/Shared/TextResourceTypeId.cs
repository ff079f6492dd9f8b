/*
 * Byte ids naming kinds of on-screen text, numbered one to nine, from the volume heading to the
 * activate prompt's yes/no buttons.
 */
namespace SELDELOR.Abby.Shared
{
    public static class TextResourceTypeId
    {
        public static byte VolumeHeading = 1;
        public static byte KioskPlaylistLabel = 2;
        public static byte KeyCardNotFound = 3;
        public static byte KeyCardLabel = 4;
        public static byte ActivateButtonText = 5;
        public static byte ActivateResidentText = 6;
        public static byte ActivateHeaderText = 7;
        public static byte ActivateButtonYesText = 8;
        public static byte ActivateButtonNoText = 9;
    }
}
