using SELDELOR.Abby.Kiosk.Shared.Models;

namespace SELDELOR.Abby.Kiosk.ViewModels
{
    /// <summary>
    /// Callers supply only the target state; the implementation picks the resulting view.
    /// </summary>
    public interface IAbbyViewManager
    {
        /// <summary>
        ///  Transitions the Kiosk UI to the correct view based on the previous and next state.
        ///  Previous state is encapsualted withing the state engine.
        /// </summary>
        void ChangeState(IAbbyDisplayState nextState);
    }
}
