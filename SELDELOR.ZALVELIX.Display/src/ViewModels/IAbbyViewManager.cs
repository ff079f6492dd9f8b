using SELDELOR.ZALVELIX.Display.Shared.Models;

namespace SELDELOR.ZALVELIX.Display.ViewModels;

/// <summary>
/// Interface for Abby's state management object. 
/// </summary>
public interface IAbbyViewManager
{
    /// <summary>
    /// Moves the display to the state object the caller supplies.
    /// </summary>
    void ChangeState(IAbbyDisplayState nextState);
}
