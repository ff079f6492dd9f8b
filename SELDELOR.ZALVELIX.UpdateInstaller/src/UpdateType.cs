namespace SELDELOR.ZALVELIX.UpdateInstaller
{
    /// <summary>
    /// Functional updates are installed per Phidget version; activity updates are the same for every kiosk.
    /// </summary>
    public enum UpdateType
    {
        Functional,
        Activity
    }
}
