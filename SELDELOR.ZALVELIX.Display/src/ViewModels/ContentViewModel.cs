using System;
using System.Linq;
using System.Text.Json;
using System.Timers;
using CefSharp;
using CefSharp.Wpf;
using CefSharpContextMenu;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.Display.Shared;
using SELDELOR.ZALVELIX.Display.Shared.Helpers;
using SELDELOR.ZALVELIX.Display.Shared.Models;
using SELDELOR.ZALVELIX.Display.StateEngine.Extensions;
using SELDELOR.ZALVELIX.MessageQueuing;
using SELDELOR.ZALVELIX.Shared;
using JavascriptEventType = SELDELOR.ZALVELIX.Display.Shared.Models.JavascriptEventType;
using Prism;
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace SELDELOR.ZALVELIX.Display.ViewModels
{
    /// <summary>
    /// View model for the ContentView.xaml.
    /// </summary>
    public class ContentViewModel : AbbyViewModelBase, IView, IActiveAware, INavigationAware
    {
        #region Fields

        /// <summary>
        /// The name of the view.
        /// </summary>
        public const string ViewName = "ContentView";

        private readonly System.Timers.Timer _residentNameTimer;
        /// <summary>
        /// These options are shared by incoming message deserialization and all outgoing script
        /// arguments. Case-insensitive names let incoming JSON use any casing.
        /// </summary>
        private readonly JsonSerializerOptions _options = new() { PropertyNameCaseInsensitive = true, IncludeFields = true };
        private IWpfWebBrowser _webBrowser;
        private string _browserUrl;
        private string[] _files;
        private bool _showCloseButton;
        private bool _showDevButtons;
        private bool _showResidentName;
        private bool _showCaregiverSplash;
        private int _indexMedia;
        private int _sensorValue;
        private int _maxMediaIndex;
        private string _residentName;
        private MenuHandler _menuHandler;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentViewModel"/> class.
        /// </summary>
        /// <param name="regionManager">The region manager for navigation.</param>
        public ContentViewModel(IRegionManager regionManager) : base(regionManager)
        {
            var queueOptions = new CustomMessageQueueArgs
            {
                QueueName = MessageQueueType.FromStateEngineDisplay,
                MessageReceivedCallback = StateEngineDisplayReceived,
            };

            // Incoming state-engine messages are delivered to StateEngineDisplayReceived through
            // this queue's callback.
            new CustomMessageQueue(queueOptions);

            // The name is shown for 3 seconds. Elapsed runs on a thread-pool thread, and the
            // handler stops the timer so it acts once per Start.
            _residentNameTimer = new System.Timers.Timer(3000);
            _residentNameTimer.Elapsed += ResidentNameTimerElapsed;

            CloseButtonCommand = new DelegateCommand(CloseCaregiverContent);
            // Developer buttons are visible by default.
            ShowDevButtons = true;
            ReloadButtonCommand = new DelegateCommand(Reload);
            ToolsButtonCommand = new DelegateCommand(ShowDevTools);
            _menuHandler = new MenuHandler();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the close button clicked command.
        /// </summary>
        public DelegateCommand CloseButtonCommand { get; }

        /// <summary>
        /// Gets the reload button clicked command.
        /// </summary>
        public DelegateCommand ReloadButtonCommand { get; }

        /// <summary>
        /// Gets the tools button clicked command.
        /// </summary>
        public DelegateCommand ToolsButtonCommand { get; }

        /// <summary>
        /// Gets or sets the custom event arguments.
        /// </summary>
        public EventArgs EventArgs { get; set; }

        /// <summary>
        /// Gets or sets ApplicationVersion.
        /// </summary>
        public string ApplicationVersion { get; set; }
        #endregion

        #region Properties


        /// <summary>
        /// The wpf webbrowser on the View.
        /// </summary>
        public IWpfWebBrowser WebBrowser
        {
            get => _webBrowser;
            set
            {
                _webBrowser = value;
                // Handlers are attached on each non-null assignment. A null assignment only clears
                // the reference and raises the change.
                if (_webBrowser != null)
                {
                    _webBrowser.JavascriptMessageReceived += OnJavascriptMessageReceived;
                    _webBrowser.LoadingStateChanged += BrowserLoadingStateChanged;
                    _webBrowser.ConsoleMessage += ConsoleMessageReceived;
                }

                RaisePropertyChanged("WebBrowser");
            }
        }

        /// <summary>
        /// Gets or sets th web browser handler: Menu Options.
        /// </summary>
        public MenuHandler MenuHandler
        {
            get => _menuHandler;
            set
            {
                _menuHandler = value;
                RaisePropertyChanged("MenuHandler");
            }
        }

        /// <summary>
        /// Gets or sets the browser URL.
        /// </summary>
        public string BrowserUrl
        {
            get => _browserUrl;
            set
            {
                _browserUrl = value;
                RaisePropertyChanged("BrowserUrl");
            }
        }

        /// <summary>
        /// Gets or sets the media files.
        /// </summary>
        public string[] Files
        {
            get => _files;
            set
            {
                _files = value;
                RaisePropertyChanged("Files");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the close button.
        /// </summary>
        public bool ShowCloseButton
        {
            get => _showCloseButton;
            set
            {
                _showCloseButton = value;
                RaisePropertyChanged("ShowCloseButton");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dev buttons should show.
        /// </summary>
        public bool ShowDevButtons
        {
            get => _showDevButtons;
            set
            {
                _showDevButtons = value;
                RaisePropertyChanged("ShowDevButtons");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the active resident name.
        /// </summary>
        public bool ShowResidentName
        {
            // The name stays hidden while an activity article is displayed, whatever the stored
            // flag says.
            get => _showResidentName && DisplayState.ContentType != DisplayContentType.ActivityArticle;
            set
            {
                _showResidentName = value;
                RaisePropertyChanged("ShowResidentName");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the caregiver splash page.
        /// </summary>
        public bool ShowCaregiverSplash
        {
            get => _showCaregiverSplash;
            set
            {
                _showCaregiverSplash = value;
                RaisePropertyChanged("ShowCaregiverSplash");
            }
        }

        /// <summary>
        /// Gets or sets the active resident name.
        /// </summary>
        public string ResidentName
        {
            get
            {
                // With no name set, the label is looked up on every read.
                return _residentName ?? GetDefaultActiveResidentText();
            }

            set
            {
                _residentName = value;
                RaisePropertyChanged("ResidentName");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view is active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Occurs when the active state changes.
        /// </summary>
        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        public string Name => ViewName;

        /// <summary>
        /// Gets a value indicating whether the view is active.
        /// </summary>
        public bool Active => IsActive;

        #endregion

        #region Methods

        #region Event Handlers

        /// <summary>
        /// Event handler for javascript message events.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">CefSharp event arguments.</param>
        private void OnJavascriptMessageReceived(object sender, JavascriptMessageReceivedEventArgs e)
        {
            JavascriptEventMessage eventModel = e.ConvertMessageTo<JavascriptEventMessage>();

            // JavaScript lets us know to reload the browser.
            if (eventModel.EventType == JavascriptEventType.ReloadRequest)
            {
                _webBrowser.ReloadCommand.Execute(null);
                return;
            }

            if (eventModel.EventType == JavascriptEventType.DebugRequest)
            {
                _webBrowser.ShowDevTools();
                return;
            }

            // JavaScript lets us know we are about to display a new Content type
            if (eventModel.EventType == JavascriptEventType.Caregiver)
            {
                // This event hides the splash that the caregiver Activate message turns on.
                ShowCaregiverSplash = false;
                return;
            }

            if (eventModel.EventType == JavascriptEventType.ContentClosed)
            {
                ShowCloseButton = false;
                return;
            }

            // In caregiver mode with an article open, a Resident event means the page ended by
            // itself. The close button is hidden to match.
            if (eventModel.EventType == JavascriptEventType.Resident && DisplayState.DisplayMode == DisplayMode.Caregiver && DisplayState.CaregiverOpenContentType == CaregiverOpenContentType.CaregiverArticle)
            {
                // Browser page was open for caregiver & was closed due to looping or end of playback.
                ShowCloseButton = false;
            }
            else if (DisplayState.CaregiverOpenContentType == CaregiverOpenContentType.CaregiverBrowserPage)
            {
                ShowCloseButton = false;
            }

            // Unlike the Caregiver event above, this one shows the splash and is still forwarded
            // below.
            if (eventModel.EventType == JavascriptEventType.ShowCaregiverContentSplash)
            {
                ShowCaregiverSplash = true;
            }

            // This is null outside caregiver mode.
            CaregiverMessage caregiverMessage = GetCaregiverMessage(eventModel);

            SendStateEngineMessage(eventModel, caregiverMessage);
        }

        /// <summary>
        /// Event handler for console message events. Convenient internal hook for logging messages.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">CefSharp event arguments.</param>
        private static void ConsoleMessageReceived(object sender, ConsoleMessageEventArgs e)
        {
        }

        /// <summary>
        /// Event handler for message received from the StateEngine.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">Message queue event arguments.</param>
        private void StateEngineDisplayReceived(object source, MessageEventArgs e)
        {
            var message = JsonSerializer.Deserialize<ContentMessage>(e.MessageBody, this._options);
            if (message == null)
            {
                return;
            }

            switch (message.DisplayContentType)
            {
                case DisplayContentType.ActivityArticle:
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    break;
                case DisplayContentType.Random:
                    Files = DisplayState.Content.MediaFiles?.ToArray();
                    _maxMediaIndex = _files?.Length - 1 ?? 0;
                    ResidentName = DisplayState.ResidentName;
                    ShowResidentName = true;
                    _residentNameTimer?.Start();
                    // Reset before Load because the page-load handler plays at the current index
                    // as soon as loading ends.
                    _indexMedia = 0;
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    break;
                case DisplayContentType.Search:
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    break;
                case DisplayContentType.NavigationOverlay:
                    // Stored before Play so the new sensor value is passed to play() together with
                    // the chosen file.
                    _sensorValue = message.SensorValue;
                    if (message.SensorChangeType == SensorChangeType.Increase)
                    {
                        _indexMedia += 1;
                        // Wraps forward to the first file. With a maximum index of 4, Increase
                        // from 4 goes to 0.
                        if (_indexMedia > _maxMediaIndex)
                        {
                            _indexMedia = 0;
                        }
                    }
                    else if (message.SensorChangeType == SensorChangeType.Decrease)
                    {
                        _indexMedia -= 1;
                        // Wraps backward to the last file. With a maximum index of 4, Decrease
                        // from 0 goes to 4.
                        if (_indexMedia < 0)
                        {
                            _indexMedia = _maxMediaIndex;
                        }
                    }

                    Play();
                    break;
                case DisplayContentType.Community:
                case DisplayContentType.About:
                    // Returns without changing the view when there is no display state yet.
                    if (DisplayState == null)
                    {
                        return;
                    }

                    if (message.DisplayContentType == DisplayContentType.Community)
                    {
                        Files = DisplayState.Content.MediaFiles?.ToArray();
                        // Holds the last valid index, so 5 files give 4. Null media gives 0, and
                        // an empty list gives -1, which makes Play return without playing.
                        this._maxMediaIndex = _files?.Length - 1 ?? 0;
                        _sensorValue = DisplayState.Content.SensorValue;
                        _indexMedia = 0;
                    }

                    ResidentName = DisplayState.ResidentName;
                    ShowResidentName = true;
                    _residentNameTimer?.Start();
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    break;
                case DisplayContentType.Caregiver:
                    switch (DisplayState.CaregiverEventType)
                    {
                        // The splash stays up until the page sends a Caregiver event.
                        case CaregiverEventType.Activate:
                            _webBrowser.Load(DisplayState.Content.BrowserUrl);
                            ShowCloseButton = false;
                            ShowCaregiverSplash = true;
                            break;
                        case CaregiverEventType.ResidentRequest:
                            // A null content object sends nothing to the page, but the close
                            // button is still hidden.
                            LoadCaregiverResidentContent(message.CaregiverResidentContent);
                            ShowCloseButton = false;
                            break;
                        case CaregiverEventType.OpenContent:
                            switch (DisplayState.CaregiverOpenContentType)
                            {
                                case CaregiverOpenContentType.CaregiverArticle:
                                case CaregiverOpenContentType.CaregiverBrowserPage:
                                    // The URL goes into the page as a JSON object, for example
                                    // {"Url":"…"}. This keeps quotes in the URL from breaking the
                                    // script.
                                    var urlContainer = JsonSerializer.Serialize(new
                                        UrlContainer
                                    {
                                        Url = DisplayState.Content.BrowserUrl,
                                    }, _options);
                                    // ExecuteScriptAsync does not wait for the script, so the
                                    // close button appears before the page has reacted.
                                    _webBrowser.ExecuteScriptAsync($"playActivity({urlContainer});");
                                    ShowCloseButton = true;
                                    break;
                                case CaregiverOpenContentType.CaregiverMedia:
                                case CaregiverOpenContentType.SearchMedia:
                                    // This assigns the field rather than Files, so no Files change
                                    // notification is raised. Null media becomes an empty array,
                                    // so the Any check and indexing are safe.
                                    _files = DisplayState.Content.MediaFiles?.ToArray() ?? Array.Empty<string>();
                                    _indexMedia = 0;
                                    if (_files.Any())
                                    {
                                        var playerUrl = JsonSerializer.Serialize(new
                                            UrlContainer
                                        {
                                            Url = _files[_indexMedia].ToUrl(),
                                        }, _options);

                                        _webBrowser.ExecuteScriptAsync($"playMedia({playerUrl});");
                                        // Only caregiver media gets a close button. Search media
                                        // plays without one. When there are no files, nothing
                                        // plays and the button is left as it was.
                                        ShowCloseButton = DisplayState.CaregiverOpenContentType ==
                                                          CaregiverOpenContentType.CaregiverMedia;
                                    }
                                    break;
                            }
                            break;
                        default:
                            ShowCloseButton = false;
                            break;
                    }
                    break;
            }
        }

        private static string GetDefaultActiveResidentText()
        {
            ITextResourcesClient textResources = new TextResourcesClient();
            // A new client is created per call. The fixed text is used when the resource or its
            // Text is null.
            return textResources.GetByType((short)SELDELOR.Abby.Shared.TextResourceTypeId.KioskPlaylistLabel)?.Text ?? "Community Playlist";
        }

        /// <summary>
        /// Create a CaregiverMessage used to send a StateEngine message.
        /// </summary>
        /// <param name="eventModel">The JavaScript JavascriptEventMessage.</param>
        /// <returns>A <see cref="CaregiverMessage"/> object.</returns>
        private CaregiverMessage GetCaregiverMessage(JavascriptEventMessage eventModel)
        {
            // Only caregiver mode produces a message. Resident-mode page events yield null.
            if (DisplayState.DisplayMode != DisplayMode.Caregiver)
            {
                return null;
            }

            CaregiverOpenContentType openContentType = MapCaregiverOpenContentType(eventModel);

            CaregiverEventType caregiverEventType = CaregiverEventType.None;

            // A resident request takes priority over any content mapping. Events that map to no
            // content type keep CaregiverEventType.None.
            if (eventModel.EventType == JavascriptEventType.RequestCaregiverResident)
            {
                caregiverEventType = CaregiverEventType.ResidentRequest;
            }
            else if (openContentType != CaregiverOpenContentType.None)
            {
                caregiverEventType = CaregiverEventType.OpenContent;
            }

            var message = new CaregiverMessage
            {
                ResidentId = eventModel.ResidentId,
                ContentId = eventModel.ContentId,
                CaregiverEventType = caregiverEventType,
                CaregiverOpenContentType = openContentType,
            };

            return message;
        }

        /// <summary>
        /// Maps the current <see cref="CaregiverOpenContentType"/> from the <see cref="JavascriptEventType"/>.
        /// </summary>
        /// <param name="eventModel">The JavaScript JavascriptEventMessage.</param>
        /// <returns>The mapped <see cref="CaregiverOpenContentType"/> type.</returns>
        private static CaregiverOpenContentType MapCaregiverOpenContentType(JavascriptEventMessage eventModel)
        {
            CaregiverOpenContentType contentType = CaregiverOpenContentType.None;

            // Event types without a case map to None.
            switch (eventModel.EventType)
            {

                case JavascriptEventType.CaregiverArticle:
                    contentType = CaregiverOpenContentType.CaregiverArticle;
                    break;
                case JavascriptEventType.CaregiverMedia:
                    contentType = CaregiverOpenContentType.CaregiverMedia;
                    break;
                case JavascriptEventType.SearchMedia:
                    contentType = CaregiverOpenContentType.SearchMedia;
                    break;
                case JavascriptEventType.CaregiverBrowserPage:
                    contentType = CaregiverOpenContentType.CaregiverBrowserPage;
                    break;
            }

            return contentType;
        }

        /// <summary>
        /// Closes any caregiver content.
        /// </summary>
        private void CloseCaregiverContent()
        {
            // What the close button stops depends on the content type currently recorded in the
            // display state. Other types only hide the button.
            switch (DisplayState.CaregiverOpenContentType)
            {
                case CaregiverOpenContentType.CaregiverArticle:
                case CaregiverOpenContentType.CaregiverBrowserPage:
                    {
                        // The blank page URL is handed to stopActivity so the page has somewhere
                        // to go after the activity stops.
                        var urlContainer = JsonSerializer.Serialize(new UrlContainer
                        {
                            Url = DisplayState.Content.BlankPageUrl,
                        }, _options);
                        WebBrowser.ExecuteScriptAsync($"stopActivity({urlContainer});");
                    }

                    break;
                case CaregiverOpenContentType.CaregiverMedia:
                case CaregiverOpenContentType.SearchMedia:
                    {
                        _webBrowser.ExecuteScriptAsync("stopMedia();");
                    }

                    break;
            }

            ShowCloseButton = false;
        }

        /// <summary>
        /// Reloads the web browser.
        /// </summary>
        private void Reload()
        {
            WebBrowser.ReloadCommand.Execute(null);
        }

        /// <summary>
        /// Shows the browser developer tools.
        /// </summary>
        private void ShowDevTools()
        {
            WebBrowser.ShowDevTools();
        }

        /// <summary>
        /// Plays and animates the current image content.
        /// </summary>
        private void Play()
        {
            // Guards against a null list and any index outside the array. For example, -1 can come
            // from an empty list.
            if (this._files == null || this._indexMedia < 0 || this._indexMedia >= this._files.Length)
            {
                return;
            }

            // The file entry is passed as stored. It is wrapped in a JSON object so the page gets
            // it as an escaped object literal, not raw text inside the script.
            string fileName = JsonSerializer.Serialize(new
                UrlContainer { Url = this._files[this._indexMedia] }, this._options);
            _webBrowser.ExecuteScriptAsync(
                $"play({fileName}, {this._sensorValue});");
        }

        /// <summary>
        /// Loads the resident caregiver requested content.
        /// </summary>
        /// <param name="caregiverResidentContent">The resident content.</param>
        private void LoadCaregiverResidentContent(CaregiverContent caregiverResidentContent)
        {
            if (caregiverResidentContent != null)
            {
                _webBrowser.ExecuteScriptAsync("loadResidentContent(" +
                                               JsonSerializer.Serialize(caregiverResidentContent, _options)
                                               + ");");
            }
        }

        /// <summary>
        /// Event handler for resident name timer events.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event argument.</param>
        private void ResidentNameTimerElapsed(object sender, EventArgs e)
        {
            // Stopping here turns the auto-resetting timer into a single shot. Each content
            // message that shows the name starts it again.
            _residentNameTimer?.Stop();
            ShowResidentName = false;
        }

        /// <summary>
        /// Event handler for the browser loading state changed event.
        /// Starts animation and play for media.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">CefSharp event arguments.</param>
        private void BrowserLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // LoadingStateChanged fires when loading starts and again when it ends. Only the end
            // of a load may start playback.
            if (e.IsLoading)
            {
                return;
            }

            // Only Community and Random start media automatically once the page is loaded. Both
            // reset the index to 0 before calling Load, so playback begins at the first file.
            if (DisplayState.ContentType != DisplayContentType.Community &&
                DisplayState.ContentType != DisplayContentType.Random)
            {
                return;
            }

            if (_files == null)
            {
                return;
            }

            Play();
        }
        #endregion Event Handlers

        #region Navigation

        /// <inheritdoc />
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // The same instance is reused for every navigation to this view.
            return true;
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            DeActivated();
        }

        /// <inheritdoc />
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ReActivate();
        }

        /// <summary>
        /// Refreshes the display state and activates the view.
        /// </summary>
        public void ReActivate()
        {
            // The state is refreshed first so Activated reads the current browser URL.
            RefreshDisplayState();
            Activated();
        }

        /// <summary>
        /// Activates the view with the current display state.
        /// </summary>
        public void Activated()
        {
            if (DisplayState == null)
            {
                return;
            }

            BrowserUrl = DisplayState.Content.BrowserUrl;
            // Each activation starts with the caregiver splash hidden.
            ShowCaregiverSplash = false;
        }

        /// <summary>
        /// Deactivates the view.
        /// </summary>
        public void DeActivated()
        {
        }

        #endregion Navigation

        #endregion Methods
    }

    /// <summary>
    /// View model for the Volume dialog.
    /// </summary>
    public class VolumeDialogViewModel : AbbyViewModelBase, IDialogAware
    {
        #region Fields

        /// <summary>
        /// Step passed to StepMasterVolume on each up or down press.
        /// </summary>
        private const int VolumeIncrement = 3;

        private readonly System.Timers.Timer _volumeTimer;
        private float _volumeLevel;
        private string _volumePercent;
        private DelegateCommand<string> _closeDialogCommand;
        private DelegateCommand _userControlLoadedCommand;
        private DelegateCommand _userControlMouseDownCommand;
        private DelegateCommand _downDialogCommand;
        private DelegateCommand _upDialogCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeDialogViewModel"/> class.
        /// </summary>
        public VolumeDialogViewModel(IRegionManager regionManager) : base(regionManager)
        {
            Title = "Volume Control";
            // The dialog closes 5 seconds after the last interaction. The timer runs from
            // construction, not from when the dialog opens.
            _volumeTimer = new System.Timers.Timer(5000);
            _volumeTimer.Elapsed += TimerElapsed;
            _volumeTimer.Start();
        }

        #endregion

        #region Properties

        /// <summary>
        /// A value representing the volume level.
        /// </summary>
        public float VolumeLevel
        {
            get => _volumeLevel;
            set
            {
                _volumeLevel = value;
                RaisePropertyChanged("VolumeLevel");
                RaisePropertyChanged("VolumePercent");
            }
        }

        /// <summary>
        /// A string representing the volume percent.
        /// </summary>
        public string VolumePercent
        {
            // Derived from VolumeLevel and truncated, so a level of 47.8 shows as "47%".
            get => $"{(int)VolumeLevel}%";
            set
            {
                _volumePercent = value;
                RaisePropertyChanged("VolumePercent");
            }
        }

        /// <summary>
        /// Gets the main heading.
        /// </summary>
        public string MainHeading => DisplayState.DialogState.VolumeDialogText.MainHeading;

        #endregion

        #region Commands

        public DelegateCommand<string> CloseDialogCommand => _closeDialogCommand ?? (_closeDialogCommand = new DelegateCommand<string>(CloseDialog));

        /// <summary>
        /// Gets the user control loaded (animation) command.
        /// </summary>
        public DelegateCommand UserControlLoadedCommand
        {
            get
            {
                // The timer is already running from the constructor when this command runs.
                return _userControlLoadedCommand ?? (_userControlLoadedCommand = new DelegateCommand(() =>
                {
                    _volumeTimer.Start();
                }));
            }
        }

        /// <summary>
        /// Gets the user control was clicked.
        /// </summary>
        public DelegateCommand UserControlMouseDownCommand
        {
            get
            {
                return _userControlMouseDownCommand ?? (_userControlMouseDownCommand = new DelegateCommand(ResetTimer));
            }
        }

        public DelegateCommand DownDialogCommand
        {
            get
            {
                return _downDialogCommand ?? (_downDialogCommand = new DelegateCommand(() =>
                {
                    ResetTimer();
                    AudioManager.StepMasterVolume(-VolumeIncrement);
                    // The level is read back from the device instead of being computed, so the
                    // display shows what the mixer actually applied.
                    VolumeLevel = AudioManager.GetMasterVolume();
                }));
            }
        }

        public DelegateCommand UpDialogCommand
        {
            get
            {
                return _upDialogCommand ?? (_upDialogCommand = new DelegateCommand(() =>
                {
                    ResetTimer();
                    AudioManager.StepMasterVolume(VolumeIncrement);
                    VolumeLevel = AudioManager.GetMasterVolume();
                }));
            }
        }

        private void TimerElapsed(object sender, EventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so closing is marshalled to the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // "true" closes with ButtonResult.OK, the same result as a user confirming.
                _closeDialogCommand.Execute("true");
            });
        }

        private void ResetTimer()
        {
            // Stopping and starting again restarts the full 5-second interval, so each press or
            // click extends the dialog's life.
            _volumeTimer.Stop();
            _volumeTimer.Start();
        }

        #endregion
        #region Methods

        #region IDialogAware
        /// <summary>
        /// Close the dialog. The modal dialog caller will get the resulting value based on the parameter.
        /// </summary>
        /// <param name="parameter">Specifies a call back value for the caller.</param>
        protected virtual void CloseDialog(string parameter)
        {
            var result = ButtonResult.None;

            // Matching ignores case. Null or any other text closes with ButtonResult.None.
            if (parameter?.ToLower() == "true")
            {
                result = ButtonResult.OK;
            }
            else if (parameter?.ToLower() == "false")
            {
                result = ButtonResult.Cancel;
            }

            RaiseRequestClose(new DialogResult(result));
        }

        /// <inheritdoc />
        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            RequestClose?.Invoke(dialogResult);
        }

        /// <inheritdoc />
        public virtual bool CanCloseDialog()
        {
            // The dialog never blocks closing.
            return true;
        }

        /// <inheritdoc />
        public virtual void OnDialogClosed()
        {
            _volumeTimer.Stop();
        }

        /// <inheritdoc />
        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
            // The current device level is shown as soon as the dialog opens.
            VolumeLevel = AudioManager.GetMasterVolume();
        }

        /// <inheritdoc />
        public string Title { get; }

        /// <inheritdoc />
        public event Action<IDialogResult> RequestClose;
        #endregion

        #endregion
    }
}
