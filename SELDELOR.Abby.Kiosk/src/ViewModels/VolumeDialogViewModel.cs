/*
 * Runs the Prism volume dialog: the up and down commands step the system master volume and show
 * the new level as a percentage. A 5-second timer closes the dialog with an OK result whenever it
 * runs out, and any button press or mouse-down restarts that countdown. The timer is started when
 * the view model is built and again when the view loads, and it is stopped when the dialog closes.
 */
using System;
using System.Timers;
using SELDELOR.Abby.Kiosk.Shared;
using SELDELOR.Abby.Kiosk.Shared.Helpers;
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace SELDELOR.Abby.Kiosk.ViewModels
{
    public class VolumeDialogViewModel : AbbyViewModelBase, IDialogAware
    {
        /// <summary>
        /// Auto-close countdown; each elapse closes the dialog through the close command with
        /// "true".
        /// </summary>
        private readonly Timer      _volumeTimer;
        /// <summary>
        /// Amount passed to AudioManager.StepMasterVolume on each up or down press.
        /// </summary>
        private const    int        VolumeIncrement = 3;
        private          float      _volumeLevel;
        private          string     _volumePercent;

        public VolumeDialogViewModel(IRegionManager regionManager) : base(regionManager)
        {
            Title = "Volume Control";
            _volumeTimer = new Timer(5000);
            _volumeTimer.Elapsed += TimerElapsed;
            _volumeTimer.Start();
        }

        public float VolumeLevel
        {
            get => _volumeLevel;
            set
            {
                _volumeLevel = value;
                RaisePropertyChanged(nameof(VolumeLevel));
                RaisePropertyChanged(nameof(VolumePercent));
            }
        }
        public string VolumePercent
        {
            // The cast truncates, so a level of 42.9 shows as "42%". The setter's value is never
            // read by the getter.
            get => $"{(int) VolumeLevel }%";
            set
            {
                _volumePercent = value;
                RaisePropertyChanged(nameof(VolumePercent));
            }
        }
        public string MainHeading => DisplayState.DialogState.VolumeDialogText.MainHeading;

        public DelegateCommand<string> CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<string>(CloseDialog));

        /// <summary>
        /// Case-insensitive "true" gives OK, "false" gives Cancel, and anything else, including
        /// null, gives None.
        /// </summary>
        protected virtual void CloseDialog(string parameter)
        {
            var result = ButtonResult.None;

            if (parameter?.ToLower() == "true")
                result = ButtonResult.OK;
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.Cancel;

            RaiseRequestClose(new DialogResult(result));
        }

        public DelegateCommand UserControlLoadedCommand => _userControlLoadedCommand ?? (_userControlLoadedCommand = new DelegateCommand(() =>
                                                               {
                                                                   _volumeTimer.Start();
                                                               }));

        public DelegateCommand UserControlMouseDownCommand => _userControlMouseDownCommand ?? (_userControlMouseDownCommand = new DelegateCommand(ResetTimer));

        /// <summary>
        /// The timer is restarted first so the dialog stays open while adjusting. The level is then
        /// read back from the system rather than computed locally.
        /// </summary>
        public DelegateCommand DownDialogCommand => _downDialogCommand ?? (_downDialogCommand = new DelegateCommand(() =>
                                                                  {
                                                                      ResetTimer();
                                                                      AudioManager.StepMasterVolume(-VolumeIncrement);
                                                                      VolumeLevel = AudioManager.GetMasterVolume();
                                                                  }));

        public DelegateCommand UpDialogCommand => _upDialogCommand ?? (_upDialogCommand = new DelegateCommand(() =>
                                                                {
                                                                    ResetTimer();
                                                                    AudioManager.StepMasterVolume(VolumeIncrement);
                                                                    VolumeLevel = AudioManager.GetMasterVolume();
                                                                }));

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the close is handed to
        /// the UI thread.
        /// </summary>
        private void TimerElapsed(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                  {
                                                      _closeDialogCommand.Execute("true");
                                                  });
        }

        /// <summary>
        /// Stop followed by Start begins a fresh 5-second interval.
        /// </summary>
        private void ResetTimer()
        {
            _volumeTimer.Stop();
            _volumeTimer.Start();
        }

        #region Implementation of IDialogAware
        public event Action<IDialogResult> RequestClose;

        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {
            _volumeTimer.Stop();
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            // Shows the current system volume as soon as the dialog opens.
            VolumeLevel = AudioManager.GetMasterVolume();
        }

        public string Title { get; }

        private DelegateCommand<string> _closeDialogCommand;
        private DelegateCommand _userControlLoadedCommand;
        private DelegateCommand _userControlMouseDownCommand;
        private DelegateCommand _downDialogCommand;
        private DelegateCommand _upDialogCommand;
        #endregion
    }
}
