using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Text.Json;
using System.Timers;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.MessageQueuing;
using SELDELOR.Abby.Shared.Models;
using SELDELOR.Abby.SystemEventLogging;
using System.Configuration;

namespace SELDELOR.ZALVELIX.UltraWideBandWatcherService
{
    /// <summary>
    /// Reads the UWB Gateway output file that contains a list of the nearest N tags.
    /// The first (nearest) tag in the file is taken as the tag to activate.
    /// Will publish a message to a the UWBSubscriber queue so that the Resident with that tag is the active resident.
    /// </summary>
    public class UltraWideBandWatcherService : ServiceBase
    {
        #region Fields

        /// <summary>
        /// A System.Timers timer raises Elapsed on a thread-pool thread, so ticks run alongside the
        /// queue callback, which also writes _activeResidentUwbTagId.
        /// </summary>
        private readonly Timer _timer;
        private readonly IList<ResidentMessage> _residentMessages = new List<ResidentMessage>();
        /// <summary>
        /// Counts unknown-tag hits since the last dispatched activation, which limits the warnings
        /// to 50 in a row.
        /// </summary>
        private int _tagNotFoundEventCount;
        private const int DefaultLanguageId = 1;
        private int _languageId = DefaultLanguageId;
        private readonly CustomMessageQueue _messageQueueUwbTagWatcher;
        /// <summary>
        /// "0000" is the community tag. TimerElapsed, ActivateResident and the display callback all
        /// use this literal, so they must agree.
        /// </summary>
        private readonly ResidentMessage _publicResident = new ResidentMessage { Id = 0, Name = "Community Playlist", LanguageId = DefaultLanguageId, UWBTagId = "0000" };
        private readonly JsonSerializerOptions _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };
        private readonly string _tagFileName;
        private bool _displayIsActive;
        /// <summary>
        /// Null until the first activation. EqualsActiveResidentsTag treats blank as "no match", so
        /// the first non-blank tag is always sent.
        /// </summary>
        private string _activeResidentUwbTagId;
        private IContainer components;

        #endregion


        #region Construction and Destruction

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public UltraWideBandWatcherService()
        {
            InitializeComponent();

            // Returning here leaves the timer and queues null, so the service runs but never
            // polls. OnStop copes with this through its null-conditional calls.
            if (CustomMessageQueue.AllQueuesInstalled() == false)
            {
                SystemEventLogger.WriteEntry("At least 1 required message queue is not installed", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Warning);
                return;
            }

            // A missing setting converts to 0, and non-numeric text throws.
            var readFrequencyInSeconds = Convert.ToInt32(ConfigurationManager.AppSettings["ReadFrequencySeconds"]);
            _tagFileName = ConfigurationManager.AppSettings["TagFileName"];

            SystemEventLogger.WriteEntry("Configured file name that stores nearby tags: " + _tagFileName, SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Information);
            // This is logged before the range check below, so it can differ from the interval
            // actually used.
            SystemEventLogger.WriteEntry($"Configured read frequency: Every {readFrequencyInSeconds} seconds", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Information);

            // Values outside 1 to 60 seconds, including the 0 from a missing setting, fall back to
            // 2 seconds.
            if (readFrequencyInSeconds is < 1 or > 60)
            {
                readFrequencyInSeconds = 2;
            }



            // Tag file problems are only logged. Until the file appears, ReadTagFromOutputFile
            // returns null, which becomes the community tag.
            if (string.IsNullOrEmpty(_tagFileName))
            {
                SystemEventLogger.WriteEntry("Service configuration error." +
                                             Environment.NewLine +
                                             "The \"nearest tags\" file is not configured." +
                                             Environment.NewLine +
                                             "Add a setting for 'TagFileName' in the service application configuration file and point it to the output file path that the UWB gateway script generates (ex. nearby.loc).", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Error);
            }
            else if (File.Exists(_tagFileName) == false)
            {
                SystemEventLogger.WriteEntry("Service configuration error." +
                                             Environment.NewLine +
                                             "The configuration setting for the \"nearest tags\" file may be wrong." +
                                             Environment.NewLine +
                                             "The configured file does not exist: " + _tagFileName +
                                             Environment.NewLine +
                                             "Check the setting for 'TagFileName' in the application's configuration file.", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Error);
            }

            _messageQueueUwbTagWatcher = new CustomMessageQueue(new CustomMessageQueueArgs { QueueName = MessageQueueType.UwbTagWatcher });
            // Display-status messages drive the idle fallback in
            // MessageReceivedDisplayUltraWideBandWatcher.
            new CustomMessageQueue(new CustomMessageQueueArgs { QueueName = MessageQueueType.UwbTagDisplayStatus, MessageReceivedCallback = MessageReceivedDisplayUltraWideBandWatcher });

            //Call the WEB API and get a list of residents with an assigned UWB tag (filter for those with a tag).
            _residentMessages = LoadResidentMessageList();
            // The list is loaded only here, so residents added later appear only after a restart.
            // With an empty list the tag file is never read and only the community profile is
            // announced.
            if (_residentMessages.Count == 0)
            {
                SystemEventLogger.WriteEntry("There are no UWB residents assigned to this kiosk (have you run the sync task?)", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Warning);
            }

            // Seconds to milliseconds: a setting of 5 gives 5000.
            _timer = new Timer(readFrequencyInSeconds * 1000);
            _timer.Elapsed += TimerElapsed;

            SystemEventLogger.WriteEntry($"Starting timer with {readFrequencyInSeconds * 1000} milliseconds", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Information);
            _timer.Start();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">If it's safe to dispose of managed resources</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Initialize service components.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "Service1";
        }

        /// <summary>
        /// WND proc for the service.
        /// </summary>
        /// <param name="args">Arguments to Windows message</param>
        protected override void OnStart(string[] args)
        {
            SystemEventLogger.WriteEntry("In OnStart", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Information);
        }

        /// <summary>
        /// WND proc for when the service stops.
        /// </summary>
        protected override void OnStop()
        {
            SystemEventLogger.WriteEntry("In OnStop", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Information);
            _timer?.Stop();
            _timer?.Dispose();
        }

        /// <summary>
        /// Occurs on the tick of the watcher's window message routine.
        /// Method will broadcast the active resident to the UWBSubscriber Angular application.
        /// </summary>
        /// <param name="sender">Object that initiated the event</param>
        /// <param name="e">Event arguments</param>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                //Don't trigger the elapsed event until this one has completed.
                _timer.Stop();

                //Defaults to public/community
                string uwbTagId = "0000";

                //Only read the tag file when there are residents with a tag.
                if (_residentMessages.Count > 0)
                {
                    uwbTagId = ReadTagFromOutputFile();
                    if (string.IsNullOrEmpty(uwbTagId))
                    {
                        uwbTagId = "0000";
                    }
                }

                // Nothing is sent when the tag matches the active one, so repeated ticks with the
                // same nearest tag produce a single message.
                ActivateResident(uwbTagId);

            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry(MethodBase.GetCurrentMethod()?.Name + Environment.NewLine + ex.Message, SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Error);
            }

            // Restarted outside the try so that a failed tick still schedules the next one.
            _timer.Start();
        }

        /// <summary>
        /// Determines if the tag being sent to the UWBSubscriber web application is already the active resident.
        /// </summary>
        /// <param name="uwbTagToActivate">The UWB tag to find in the broadcast</param>
        private void ActivateResident(string uwbTagToActivate)
        {
            if (string.IsNullOrWhiteSpace(uwbTagToActivate))
            {
                return;
            }

            // This early check on the raw tag skips the lookup. The later check covers unknown
            // tags that map to a community profile that is already active.
            if (EqualsActiveResidentsTag(uwbTagToActivate))
            {
                return;
            }

            try
            {
                ResidentMessage residentToActivate = _publicResident;

                if (!uwbTagToActivate.Equals("0000", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Resident tags were upper-cased on load, and this comparison ignores case as
                    // well. If two residents share a tag, the first in the list wins.
                    residentToActivate = _residentMessages.FirstOrDefault(r => r.UWBTagId.Equals(uwbTagToActivate, StringComparison.InvariantCultureIgnoreCase));
                    if (residentToActivate == null)
                    {
                        // Pre-increment: warnings are written for counts 1 to 50. After that they
                        // are suppressed until an activation resets the count.
                        if (++_tagNotFoundEventCount <= 50)
                        {
                            SystemEventLogger.WriteEntry($"UWB tag {uwbTagToActivate} is not associated to any resident on this kiosk (have you run the sync task?).{Environment.NewLine}Logging {_tagNotFoundEventCount} of 50 times.", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Warning);
                        }
                        residentToActivate = _publicResident;
                    }
                }

                // An unknown tag maps to the community profile. If that profile is already active,
                // nothing is sent and the count is not reset.
                if (EqualsActiveResidentsTag(residentToActivate.UWBTagId))
                {
                    return;
                }

                _tagNotFoundEventCount = 0;
                SystemEventLogger.WriteEntry($"Activating kiosk resident with UWB tag: {uwbTagToActivate}{Environment.NewLine}Name:{residentToActivate.Name}, Id:{residentToActivate.Id}", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Information);

                //Send to the UWBSubscriber angular app
                var residentToActivateString = JsonSerializer.Serialize(residentToActivate, _options);
                // The active tag is recorded only after Send returns, so a failed send is tried
                // again on the next tick.
                _messageQueueUwbTagWatcher.Send(residentToActivateString);

                SystemEventLogger.WriteEntry($"Dispatched an activation message to queue {MessageQueueType.UwbTagWatcher}{Environment.NewLine}Message:{Environment.NewLine}{residentToActivateString}", SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Information);
                _activeResidentUwbTagId = residentToActivate.UWBTagId;
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry(MethodBase.GetCurrentMethod()?.Name + Environment.NewLine + ex.Message, SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// When multiple calls are needed / made to see if tags are the same.
        /// </summary>
        /// <param name="uwbTagId">Tag to determine equals</param>
        /// <returns>True if current UWB tag is active.</returns>
        private bool EqualsActiveResidentsTag(string uwbTagId)
        {
            // A blank value on either side counts as different.
            if (string.IsNullOrWhiteSpace(_activeResidentUwbTagId) || string.IsNullOrWhiteSpace(uwbTagId))
            {
                return false;
            }

            return uwbTagId.Equals(_activeResidentUwbTagId, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Reads the first (nearest) tag from the tag output file.
        /// </summary>
        /// <returns>The nearest tag, or null when none could be read</returns>
        private string ReadTagFromOutputFile()
        {
            try
            {
                // The file can still vanish between this check and the open. The catch logs that
                // and returns null.
                if (File.Exists(_tagFileName))
                {
                    using StreamReader file = File.OpenText(_tagFileName);
                    // Only the first line is read. Later lines are ignored.
                    string strLine = file.ReadLine();
                    if (strLine != null)
                    {
                        // Quotes are stripped before splitting: "A1","B2" gives A1. Split always
                        // yields at least one element, and an empty line yields "", which the
                        // caller treats as no tag.
                        string[] tags = strLine.Replace("\"", "").Split(',');
                        if (tags.Length != 0)
                        {
                            return tags[0];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry(MethodBase.GetCurrentMethod()?.Name + Environment.NewLine
                        + "Exception HResult Value:" + ex.HResult + Environment.NewLine
                        + ex.Message, SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Error);
            }
            return null;
        }

        /// <summary>
        /// Reads the residents that were initialized / populated from Kiosk Sync.
        /// </summary>
        /// <returns>A collection resident message items with the tag identifier in addition to the name of the tag associated to the resident </returns>
        private List<ResidentMessage> LoadResidentMessageList()
        {
            try
            {
                // Residents without a tag are dropped, and tags are upper-cased. When called from
                // the constructor, _languageId is still the default, because only InitKioskData
                // sets it.
                return new ResidentsClient().Get()
                    .Where(r => !string.IsNullOrEmpty(r.UWBTagId))
                    .ToArray()
                    .Select(r => new ResidentMessage
                    {
                        Id = r.Id,
                        Name = $"{r.FirstName} {r.LastName}".Trim(),
                        LanguageId = r.LanguageId ?? _languageId,
                        UWBTagId = r.UWBTagId.ToUpper()
                    }).ToList();
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry(MethodBase.GetCurrentMethod()?.Name + ": " + ex.Message, SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Error);
            }
            // On an API failure the list is empty, so only the community profile is ever
            // announced.
            return new List<ResidentMessage>();
        }

        /// <summary>
        /// Occurs when a message is selected on the UWBPublisher queue.
        /// Method will no longer broadcast the active resident to the UWBSubscriber.
        /// Method will publish the public resident to the UWBSubscriber
        /// </summary>
        /// <param name="source">The object that invoked the event</param>
        /// <param name="e">Event message arguments</param>
        private void MessageReceivedDisplayUltraWideBandWatcher(object source, MessageEventArgs e)
        {
            try
            {
                // A body that deserializes to null is treated as inactive.
                var displayMessage = JsonSerializer.Deserialize<DisplayMessage>(e.MessageBody, _options);

                _displayIsActive = displayMessage?.IsActive ?? false;
                // While the display is active nothing changes here, and ticks keep announcing the
                // nearest resident.
                if (_displayIsActive)
                {
                    return;
                }
                // The language is refreshed before serializing, so the community profile carries
                // the kiosk's language.
                InitKioskData();

                //The kiosk is inactive, display the public resident on the UWBSubscriber page.
                _messageQueueUwbTagWatcher.Send(JsonSerializer.Serialize(_publicResident, _options));
                // Marking the community tag active makes later ticks skip resending it, while any
                // resident tag is sent again.
                _activeResidentUwbTagId = "0000";

            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry(MethodBase.GetCurrentMethod()?.Name + Environment.NewLine + ex.Message, SystemEventLogType.Ultra_Wide_Band_Monitor, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Initializes properties and/or fields from the local kiosk data
        /// </summary>
        private void InitKioskData()
        {
            try
            {
                IKioskLocalClient client = new KioskLocalClient();
                var kiosk = client.Get();

                // Throwing sends control to the logging catch. The language fields keep their
                // previous values.
                if (kiosk == null)
                {
                    throw new ApplicationException("Kiosk table has not been initialized");
                }

                // A kiosk without a language uses DefaultLanguageId, which is 1.
                _languageId = kiosk.LanguageId ?? DefaultLanguageId;
                _publicResident.LanguageId = _languageId;
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("GetBeaconMajorNumber: " + ex.Message + ".", SystemEventLogType.Error, EventLogEntryType.Error);
            }
        }

        #endregion
    }
}
