/*
 * Drives the kiosk's embedded Chromium browser from two directions: state-engine queue messages
 * and JavaScript events raised by the loaded page. Each queue message is deserialized into a
 * ContentMessage, and then, based on the shared DisplayState, the code loads a page URL, steps
 * through a media file list or calls page functions such as playActivity, playMedia, play and
 * loadResidentContent. Page events go the other way: some are handled locally (reload, dev tools,
 * splash and close-button flags), and the rest become caregiver messages sent back to the state
 * engine. When a page load finishes on an activity or media page, the current media file is
 * played.
 */
using SELDELOR.Abby.ApiClient.Clients;
using SELDELOR.Abby.Kiosk.Shared;
using SELDELOR.Abby.Kiosk.Shared.Models;
using SELDELOR.Abby.MessageQueuing;
using SELDELOR.Abby.Shared;
using CefSharp;
using CefSharp.Wpf;
using CefSharpContextMenu;
using Prism;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Linq;
using System.Text.Json;

namespace SELDELOR.Abby.Kiosk.ViewModels
{
    public class ContentViewModel : AbbyViewModelBase, IView, IActiveAware, INavigationAware
    {
        public const string ViewName = "ContentView";
        /// <summary>
        /// Position of the current item in _files; MediaChanging keeps it wrapped inside
        /// 0.._maxMediaIndex.
        /// </summary>
        private int _indexMedia;
        private IWpfWebBrowser _webBrowser;
        private string _browserUrl;
        private string[] _files;
        /// <summary>
        /// Passed as the second argument of the page's play() function.
        /// </summary>
        private int _sensorValue;
        /// <summary>
        /// Last valid index in _files. For example, 4 files give 3, a null list gives 0 and an
        /// empty list gives -1.
        /// </summary>
        private int _maxMediaIndex;
        private bool _showCloseButton;
        private bool _showDevButtons;
        private bool _showResidentPicture;
        private bool _showCaregiverSplash;
        private string _residentName;
        private string _residentPicture;
        private MenuHandler _menuHandler;
        /// <summary>
        /// Used both to read queue messages and to write the JSON arguments passed into page
        /// scripts.
        /// </summary>
        private readonly JsonSerializerOptions _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };
        private bool _showResidentName = true;

        public ContentViewModel(IRegionManager regionManager) : base(regionManager)
        {
            // Messages arriving on the state engine queue are handed to
            // StateEngineDisplayReceived; the queue object is not kept in a field.
            new CustomMessageQueue(new CustomMessageQueueArgs
            {
                QueueName = MessageQueueType.StateEngineMessageQueue,
                MessageReceivedCallback = new EventHandler<MessageEventArgs>(StateEngineDisplayReceived)
            });

            CloseButtonCommand = new DelegateCommand(CloseCaregiverContent);
            ShowDevButtons = true;
            ReloadButtonCommand = new DelegateCommand(Reload);
            ToolsButtonCommand = new DelegateCommand(ShowDevTools);
            _menuHandler = new MenuHandler();
        }

        public DelegateCommand CloseButtonCommand { get; }

        public DelegateCommand ReloadButtonCommand { get; }

        public DelegateCommand ToolsButtonCommand { get; }

        public EventArgs EventArgs { get; set; }

        public string ApplicationVersion { get; set; }

        /// <summary>
        /// Assigning a non-null browser attaches the JavaScript, loading-state and console handlers
        /// to it. Every later browser call in this class goes through the assigned instance.
        /// </summary>
        public IWpfWebBrowser WebBrowser
        {
            get => _webBrowser;
            set
            {
                _webBrowser = value;
                if (_webBrowser != null)
                {
                    _webBrowser.JavascriptMessageReceived += OnJavascriptMessageReceived;
                    _webBrowser.LoadingStateChanged += BrowserLoadingStateChanged;
                    _webBrowser.ConsoleMessage += ConsoleMessageReceived;
                }

                RaisePropertyChanged(nameof(WebBrowser));
            }
        }

        public MenuHandler MenuHandler
        {
            get => _menuHandler;
            set
            {
                _menuHandler = value;
                RaisePropertyChanged(nameof(MenuHandler));
            }
        }

        public string BrowserUrl
        {
            get => _browserUrl;
            set
            {
                _browserUrl = value;
                RaisePropertyChanged(nameof(BrowserUrl));
            }
        }

        public string[] Files
        {
            get => _files;
            set
            {
                _files = value;
                RaisePropertyChanged(nameof(Files));
            }
        }

        public bool ShowCloseButton
        {
            get => _showCloseButton;
            set
            {
                _showCloseButton = value;
                RaisePropertyChanged(nameof(ShowCloseButton));
            }
        }

        public bool ShowDevButtons
        {
            get => _showDevButtons;
            set
            {
                _showDevButtons = value;
                RaisePropertyChanged(nameof(ShowDevButtons));
            }
        }

        public bool ShowResidentName
        {
            get => _showResidentName;
            set
            {
                _showResidentName = value;
                RaisePropertyChanged(nameof(ShowResidentName));
            }
        }

        public bool ShowResidentPicture
        {
            get => _showResidentPicture;
            set
            {
                _showResidentPicture = value;
                RaisePropertyChanged(nameof(ShowResidentPicture));
            }
        }

        public bool ShowCaregiverSplash
        {
            get => _showCaregiverSplash;
            set
            {
                _showCaregiverSplash = value;
                RaisePropertyChanged(nameof(ShowCaregiverSplash));
            }
        }

        public string ResidentName
        {
            // While no name has been set, each read fetches the playlist label from the text
            // resource API.
            get => _residentName ?? GetDefaultActiveResidentText();
            set
            {
                _residentName = value;
                RaisePropertyChanged(nameof(ResidentName));
            }
        }

        public string ResidentPicture
        {
            // While no picture has been set, a built-in default string is returned instead of
            // null.
            get => _residentPicture ?? "/9j/4AAQSkZJRgABAQAAAQABAAD/2wCEAAkGBxAHDRAQDw8QDhANDg4OEA4PDw8NDw8QFhEXFhUVFRUYHSggGBolGxMTITEhJSkrLi4uFx8zODMsNygtLisBCgoKBQUFDgUFDisZExkrKysrKysrKysrKysrKysrKysrKysrKysrKysrKysrKysrKysrKysrKysrKysrKysrK//AABEIAOEA4QMBIgACEQEDEQH/xAAaAAEAAwEBAQAAAAAAAAAAAAAABAUGAwIB/8QANRABAAIAAwUEBwkAAwAAAAAAAAECAwQRBRIhQVETMXGhBiIyUmHB4TNCQ2JygZGx0RSSov/EABQBAQAAAAAAAAAAAAAAAAAAAAD/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwDegAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAnZXZeJmOOm5WedvlAII0GDsTDr7U2v/5jySa7Owa/h1nxjUGWGqnZ2DP4df2jRHxdjYVu7ep4TrHmDOiyzOx8TC410vHw4W/hXTG7Ok8JjlPCQfAAAAAAAAAAAAAAAAAAAAHvBwrY1orWNZl5rWbTERGszwiI5y0+zclGTr1vb2p+UA55DZlctxtpa/We6PBYAAAAAAiZ3I0zccY0tytHf9UsBks3lbZS27aPCeUuDW5vLVzVJrb9p5xPWGWzGDOXvNbd8ecdQcwAAAAAAAAAAAAAAAAAW+wcrvzOJP3fVr485Xrhk8HsMOtekcfHm7gAAAAAAAAKzbmV7Wm/HtU7/jVZvlo3omJ7pjSfAGMHTMYfY3tX3bTH+OYAAAAAAAAAAAAAADtk6dpi0jrev9/RxStmfb4f6vlINUAAAAAAAAAAADNbbpu48/mrWf300+SAs/SD7WP0R/cqwAAAAAAAAAAAAAAB2yl+zxaT0vX+3EBtBHyGN/yMKtuemk+McJSAAAAAAAAAAecS8UiZnuiJmQZzbV9/Ht+WK18tfmgPeNidra1p+9My8AAAAAAAAAAAAAAAAAtdhZvs7Th27rzrHwt9V+xkTo0eys/Garu29uscfzR1BYAAAAAAAAKnb2a3K9nHfbjb4V+qbns3XKU1njM8K16z/jL4uJONabWnWbTrIPAAAAAAAAAAAAAAAAAAD1S80mJiZiY4xMcJh5TMns3EzXHTdr71vlHMFnkNrVxNK4nq297urP8Ai0idULLbKw8Dvjfnrbj5JsRoD6AAAAgZ7adMtGkaXv0jujxlPlDzOzsLMcZrpM/erwn6gzmYxrZi29adZnyjpDksM3sq+X4x69esd8eMK8AAAAAAAAAAAAAAAAB6pWbzERGszOkRHMpScSYrEazM6RENJs3Z8ZSNZ43mOM9PhAOGz9kxhaWxPWtyr31r/srUAAAAAAAAAFftDZdczravq368reKwAY7GwrYNpraNJjk8NVnslXOV0nhaPZtzj6Mzj4Nsvaa2jSY8/jAOYAAAAAAAAAAAD6+LPYmT7a2/aPVpPD42+gJ+yMh/x679o9e0f9Y6eKyAAAAAAAAAAAAABC2lkozdOHt19mflPwTQGMtWazMTGkxOkxPKXxdbdyf4tY+F/lKlAAAAAAAAAAB6w6Ti2isd9piIa3LYMZelax3Vj+Z5ypdgYG/ebz3U4R4z9F+AAAAAAAAAAAAAAAADzekYkTExrExMTDJ5vAnLYlqTynhPWOTXKb0gwNYriRy9WfCe7zBSAAAAAAAAA6ZfD7W9a+9aI8waTZWD2GDWOcxvT4ymPkRo+gAAAAAAAAAAAAAAAAOWawu3w7V96J/nk6gMZMacOnB8Stp4fZY946zvR+/FFAAAAAAATti038ev5Ym3kgrX0erriXnpTT+Z+gL8AAAAAAAAAAAAAAAAAAAFB6QU3cSs+9XziVUvPSKvq4c9JtHl9FGAAAAAAAuPR32sTwr/AHIAu4fQAAAAAAAAAAAAAAAAAABU+kP2dP1/KVCAAAAAP//Z";
            set
            {
                _residentPicture = value;
                RaisePropertyChanged(nameof(ResidentPicture));
            }
        }

        /// <summary>
        /// The first four event types are handled here and not forwarded. Any other event goes on
        /// to the state engine as a caregiver message.
        /// </summary>
        private void OnJavascriptMessageReceived(object sender, JavascriptMessageReceivedEventArgs e)
        {
            var eventModel = e.ConvertMessageTo<JavascriptEventMessage>();

            if (eventModel.EventType == JavascriptEventType.AbbyReload)
            {
                _webBrowser.ReloadCommand.Execute(null);
            }
            else if (eventModel.EventType == JavascriptEventType.MediaShowDevTools)
            {
                _webBrowser.ShowDevTools();
            }
            else if (eventModel.EventType == JavascriptEventType.CaregiverCallActivityStart)
            {
                ShowCaregiverSplash = false;
            }
            else if (eventModel.EventType == JavascriptEventType.CaregiverEndCloseButtonSeen)
            {
                ShowCloseButton = false;
            }
            else
            {
                // The close button is hidden in three cases: a video-ended event in Play mode
                // while an intro video is the open content; any remaining event while Music is the
                // open content type; or a media-end close-button-seen event.
                if (eventModel.EventType == JavascriptEventType.MediaVideoEnded && DisplayState.DisplayMode == DisplayMode.Play && DisplayState.CaregiverOpenContentType == CaregiverOpenContentType.IntroVideo
                    || DisplayState.CaregiverOpenContentType == CaregiverOpenContentType.Music
                    || eventModel.EventType == JavascriptEventType.CaregiverMediaEndCloseButtonSeen)
                {
                    ShowCloseButton = false;
                }

                // The splash is shown for a music activity start, and the event is still forwarded
                // below.
                if (eventModel.EventType == JavascriptEventType.CaregiverMusicActivityStart)
                {
                    ShowCaregiverSplash = true;
                }


                // Outside Play mode this is null, and SendStateEngineMessage still receives the
                // original event.
                var caregiverMessage = GetCaregiverMessage(eventModel);

                SendStateEngineMessage(eventModel, caregiverMessage);
            }
        }


        private static void ConsoleMessageReceived(object sender, ConsoleMessageEventArgs e)
        {
        }

        private void StateEngineDisplayReceived(object source, MessageEventArgs e)
        {
            // A null message is ignored, so none of the presentation flags change.
            var displayMessage = JsonSerializer.Deserialize<ContentMessage>(e.MessageBody, _options);

            if (displayMessage == null) return;

            // update presentation parts
            ShowResidentName = displayMessage.DisplayContentType != DisplayContentType.CaregiverContentOpen;
            // A positive resident Id gives "Name (KeyCardId)". Otherwise the bare name is used,
            // and a null name falls back to the playlist label through the ResidentName getter.
            ResidentName = DisplayState.Resident.Id > 0 ? $"{DisplayState.Resident.Name} ({DisplayState.Resident.KeyCardId})" : DisplayState.Resident.Name;
            ShowResidentPicture = DisplayState.Resident.Id != 0;
            ResidentPicture = DisplayState.Resident.ProfilePicture;


            // The branch is chosen by the message's content type, while the URLs, files and
            // caregiver details come from DisplayState.
            switch (displayMessage.DisplayContentType)
            {
                case DisplayContentType.ResidentStart:
                    // load browser url
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    break;
                case DisplayContentType.MediaPlaying:
                    // Example: three files give _maxMediaIndex 2 with index 0. Playback starts
                    // from BrowserLoadingStateChanged once the load below completes.
                    Files = DisplayState.Content.MediaFiles?.ToArray();
                    _maxMediaIndex = _files?.Length - 1 ?? 0;
                    _indexMedia = 0;
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    break;
                case DisplayContentType.ResidentEnd:
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    break;
                case DisplayContentType.MediaChanging:
                    // The sensor value is updated even when the change type is neither increment
                    // nor decrement; in that case the same file is replayed with the new value.
                    _sensorValue = displayMessage.SensorValue;
                    if (displayMessage.SensorChangeType == SensorChangeType.Increment)
                    {
                        // With _maxMediaIndex 2, incrementing from 2 wraps to 0, and decrementing
                        // from 0 wraps to 2.
                        _indexMedia++;
                        if (_indexMedia > _maxMediaIndex)
                            _indexMedia = 0;
                    }
                    else if (displayMessage.SensorChangeType == SensorChangeType.Decrement)
                    {
                        _indexMedia--;
                        if (_indexMedia < 0)
                            _indexMedia = _maxMediaIndex;
                    }
                    Play();
                    break;

                // Both page starts load the URL, but only ActivityPageStart resets the file list,
                // index and sensor value from DisplayState.Content.
                case DisplayContentType.ActivityPageStart:
                case DisplayContentType.CaregiverMusicPageStart:
                    if (DisplayState == null) return;

                    if (displayMessage.DisplayContentType == DisplayContentType.ActivityPageStart)
                    {
                        Files = DisplayState.Content.MediaFiles?.ToArray();
                        _maxMediaIndex = _files?.Length - 1 ?? 0;
                        _sensorValue = DisplayState.Content.SensorValue;
                        _indexMedia = 0;
                    }
                    _webBrowser.Load(DisplayState.Content.BrowserUrl);
                    
                    break;
                case DisplayContentType.CaregiverContentOpen:
                    // The sub-branch depends on DisplayState.CaregiverEventType, not on the
                    // message itself.
                    switch (DisplayState.CaregiverEventType)
                    {
                        case CaregiverEventType.BasicQuestion:
                            _webBrowser.Load(DisplayState.Content.BrowserUrl);
                            ShowCloseButton = false;
                            ShowCaregiverSplash = true;
                            break;
                        case CaregiverEventType.ResidentContent:
                            LoadCaregiverResidentContent(displayMessage.CaregiverResidentContent);
                            ShowCloseButton = false;
                            break;
                        case CaregiverEventType.OpenContent:
                            switch (DisplayState.CaregiverOpenContentType)
                            {
                                case CaregiverOpenContentType.IntroVideo:
                                case CaregiverOpenContentType.Music:
                                    // The URL is wrapped in a serialized UrlContainer so that it
                                    // reaches playActivity as a JSON object rather than as raw
                                    // script text.
                                    var data = JsonSerializer.Serialize(new UrlContainer { Url = DisplayState.Content.BrowserUrl }, _options);
                                    _webBrowser.ExecuteScriptAsync($"playActivity({data});");
                                    ShowCloseButton = true;
                                    break;
                                case CaregiverOpenContentType.FunVideo:
                                case CaregiverOpenContentType.Song:
                                    // This writes the backing field directly, so no Files change
                                    // notification is raised and _maxMediaIndex keeps its previous
                                    // value. A null list becomes an empty array.
                                    _files = DisplayState.Content.MediaFiles?.ToArray() ?? Array.Empty<string>();
                                    _indexMedia = 0;
                                    if (_files.Any())
                                    {
                                        var playerUrl = JsonSerializer.Serialize(new UrlContainer { Url = _files[_indexMedia] }, _options);
                                        _webBrowser.ExecuteScriptAsync($"playMedia({playerUrl});");
                                        // Only a FunVideo gets the close button; a song plays
                                        // without it. With no files, nothing is played and the
                                        // button is left as it was.
                                        ShowCloseButton = DisplayState.CaregiverOpenContentType == CaregiverOpenContentType.FunVideo;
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

        /// <summary>
        /// A new client is created on every call. A missing resource or a resource with null text
        /// yields "Community Playlist".
        /// </summary>
        private static string GetDefaultActiveResidentText()
        {
            ITextResourcesClient textResourceApiClient = new TextResourcesClient();
            var text = textResourceApiClient.GetByType((short)TextResourceTypeId.KioskPlaylistLabel);
            return text == null || text.Text == null ? "Community Playlist" : text.Text;
        }

        /// <summary>
        /// The event type is decided in order: music activity start, then any mapped open-content
        /// event, then video ended (which only shows the resident name again), then media-end
        /// close-button-seen. Anything else stays NotApplicable.
        /// </summary>
        private CaregiverMessage GetCaregiverMessage(JavascriptEventMessage eventModel)
        {
            if (DisplayState.DisplayMode != DisplayMode.Play) 
                return null;

            var openContentType = MapCaregiverOpenContentType(eventModel);

            var eventType = CaregiverEventType.NotApplicable;
            if (eventModel.EventType == JavascriptEventType.CaregiverMusicActivityStart)
            {
                eventType = CaregiverEventType.ResidentContent;
            }
            else if (openContentType != CaregiverOpenContentType.NotApplicable)
            {
                eventType = CaregiverEventType.OpenContent;
            }
            else if(eventModel.EventType == JavascriptEventType.MediaVideoEnded)
            {
                ShowResidentName = true;
            }
            else if (eventModel.EventType == JavascriptEventType.CaregiverMediaEndCloseButtonSeen)
            {
                eventType = CaregiverEventType.OpenEnded;
            }

            var cgMessage = new CaregiverMessage
            {
                ResidentId = eventModel.ResidentId,
                KeyCardId = eventModel.KeyCardId,
                ContentId = eventModel.ContentId,
                CaregiverEventType = eventType,
                CaregiverOpenContentType = openContentType
            };
            return cgMessage;
        }

        /// <summary>
        /// Maps the four caregiver "open" events to their content types; every other event maps to
        /// NotApplicable.
        /// </summary>
        private static CaregiverOpenContentType MapCaregiverOpenContentType(JavascriptEventMessage eventModel)
        {
            var openContentType = CaregiverOpenContentType.NotApplicable;
            switch (eventModel.EventType)
            {
                case JavascriptEventType.CaregiverOpenIntroVideo:
                    openContentType = CaregiverOpenContentType.IntroVideo;
                    break;
                case JavascriptEventType.CaregiverOpenFunVideo:
                    openContentType = CaregiverOpenContentType.FunVideo;
                    break;
                case JavascriptEventType.CaregiverOpenSong:
                    openContentType = CaregiverOpenContentType.Song;
                    break;
                case JavascriptEventType.CaregiverOpenMusicActivity:
                    openContentType = CaregiverOpenContentType.Music;
                    break;
            }

            return openContentType;
        }

        private void CloseCaregiverContent()
        {
            // Stops whatever the open content type says is playing. Activities are pointed at the
            // blank page URL through stopActivity.
            switch (DisplayState.CaregiverOpenContentType)
            {
                case CaregiverOpenContentType.IntroVideo:
                case CaregiverOpenContentType.Music:
                    var data = JsonSerializer.Serialize(new UrlContainer { Url = DisplayState.Content.BlankPageUrl }, _options);
                    _webBrowser.ExecuteScriptAsync($"stopActivity({data});");
                    break;
                case  CaregiverOpenContentType.Song:
                case CaregiverOpenContentType.FunVideo:
                    _webBrowser.ExecuteScriptAsync("stopMedia();");
                    break;
                case CaregiverOpenContentType.NotApplicable:
                    break;
            }

            // The button is hidden in every case, including NotApplicable.
            ShowCloseButton = false;
        }

        private void Reload()
        {
            WebBrowser.ReloadCommand.Execute(null);
        }

        private void ShowDevTools()
        {
            WebBrowser.ShowDevTools();
        }

        private void Play()
        {
            // The bounds check turns the call into a no-op for a null list, an empty list (max
            // index -1) or an out-of-range index.
            if (_files == null || _indexMedia < 0 || _indexMedia >= _files.Length) return;
            var data = JsonSerializer.Serialize(new UrlContainer { Url = _files[_indexMedia] }, _options);
            // Calls the page's play() with a JSON object holding the file URL, followed by the
            // current sensor value.
            _webBrowser.ExecuteScriptAsync($"play({data}, {_sensorValue});");
        }

        private void LoadCaregiverResidentContent(CaregiverContent caregiverResidentContent)
        {
            // A null content object sends nothing to the page.
            if(caregiverResidentContent != null) _webBrowser.ExecuteScriptAsync($"loadResidentContent({JsonSerializer.Serialize(caregiverResidentContent, _options)});");
        }

        private void BrowserLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Runs only once loading has finished, so play() is called on a page whose script is
            // ready.
            if (e.IsLoading) return;

            // only invoke for media files
            if (DisplayState.ContentType != DisplayContentType.ActivityPageStart && DisplayState.ContentType != DisplayContentType.MediaPlaying) return;
            // files might be null when the device is just starting up, so don't execute the js function
            if (_files == null) return;

            Play();
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            DeActivated();
        }

        #region Implementation of IActiveAware

        public bool IsActive { get; set; }
        public event EventHandler IsActiveChanged;

        #endregion

        public string Name => ViewName;

        public bool Active => IsActive;

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ReActivate();
        }

        /// <summary>
        /// DisplayState is refreshed first so that Activated reads current content.
        /// </summary>
        public void ReActivate()
        {
            RefreshDisplayState();
            Activated();
        }

        public void Activated()
        {
            // Rebinding BrowserUrl points the view's browser at the state's content page, and any
            // caregiver splash is cleared.
            if (DisplayState == null) return;
            BrowserUrl = DisplayState.Content.BrowserUrl;
            ShowCaregiverSplash = false;
        }

        public void DeActivated()
        {
        }
    }
}
