using Prism.Mvvm;
using Prism.Regions;

namespace SELDELOR.ZALVELIX.Display.ViewModels;

public class MainWindowViewModel : BindableBase, IRegionMemberLifetime
{

    #region Fields
    private string _mainWindowTitle = "SELDELOR ABBY v21";
    #endregion

    #region Properties
    /// <summary>
    /// Main window's title.
    /// </summary>
    public string MainWindowTitle
    {
        get => _mainWindowTitle;
        // SetProperty notifies bindings only when the title actually changes, so the window title
        // refreshes on each real change.
        set => SetProperty(ref _mainWindowTitle, value);
    }

    public string ApplicationVersion
    {
        get => "v21";
    }

    /// <summary>
    /// Represents if a screen should stay alive even if navigated away from.
    /// </summary>
    public bool KeepAlive => true;
    #endregion

    #region Constructor
    public MainWindowViewModel()
    {

    }
    #endregion

}
