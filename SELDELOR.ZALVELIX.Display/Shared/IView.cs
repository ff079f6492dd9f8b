namespace SELDELOR.ZALVELIX.Display.Shared
{
    /// <summary>
    /// A view model shown in a region; the view handlers match it by name and reactivate it in place.
    /// </summary>
    public interface IView
    {
        string Name { get; }
        void ReActivate();
    }
}
