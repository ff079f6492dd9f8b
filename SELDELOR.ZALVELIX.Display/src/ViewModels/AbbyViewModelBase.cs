using System.Text.Json;
using Prism.Mvvm;
using Prism.Regions;
using SELDELOR.ZALVELIX.Display.Shared.Models;
using SELDELOR.ZALVELIX.MessageQueuing;

namespace SELDELOR.ZALVELIX.Display.ViewModels
{
    /// <summary>
    /// Base of the display's view models: the display state the view manager put into the content region, and the
    /// way back to the state engine (the ToStateEngineDisplay queue).
    /// </summary>
    public abstract class AbbyViewModelBase : BindableBase
    {
        private static readonly CustomMessageQueue ToStateEngine = new CustomMessageQueue(new CustomMessageQueueArgs { QueueName = MessageQueueType.ToStateEngineDisplay });
        private readonly IRegionManager _regionManager;

        protected AbbyViewModelBase(IRegionManager regionManager)
        {
            _regionManager = regionManager;
            RefreshDisplayState();
        }

        public IAbbyDisplayState DisplayState { get; private set; }

        public void RefreshDisplayState()
        {
            DisplayState = (IAbbyDisplayState)_regionManager.Regions["MainWindowContentRegion"].Context;
        }

        /// <summary>
        /// Hands a page event, and what it means in caregiver mode (null otherwise), to the state engine.
        /// </summary>
        protected void SendStateEngineMessage(JavascriptEventMessage eventMessage, CaregiverMessage caregiverMessage)
        {
            ToStateEngine.Send(JsonSerializer.Serialize(new { JavascriptEventMessage = eventMessage, CaregiverMessage = caregiverMessage }));
        }
    }
}
