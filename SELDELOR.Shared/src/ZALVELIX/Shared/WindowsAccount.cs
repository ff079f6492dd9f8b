namespace SELDELOR.ZALVELIX.Shared
{
    /// <summary>
    /// The kiosk's local Windows accounts that are granted read access to synced media.
    /// </summary>
    public static class WindowsAccount
    {
        public const string Administrator = "Administrator";
        public const string KioskUser0 = "KioskUser0";
    }
}
