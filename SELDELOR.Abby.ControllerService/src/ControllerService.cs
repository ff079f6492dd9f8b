/*
 * Polls a game controller's buttons on a timer and turns changes into queue messages. Control
 * button changes go to the Control queue, and key/card and ID sensor changes go to the Identity
 * queue. Config messages replace the active button configuration, and Display messages switch
 * polling on or off. Switching polling on loads the active configuration from the configs client,
 * reads a baseline and starts the timer. Each tick compares a fresh reading with the stored one
 * under a lock that the device added and removed handlers also take. The active configuration
 * decides which buttons count and whether a press, a release or both count.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Text.Json;
using System.Timers;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.Abby.Shared;
using SELDELOR.Abby.Shared.Models;
using SELDELOR.Abby.SystemEventLogging;
using Windows.Gaming.Input;
using CustomMessageQueue = SELDELOR.ZALVELIX.MessageQueuing.CustomMessageQueue;
using CustomMessageQueueArgs = SELDELOR.ZALVELIX.MessageQueuing.CustomMessageQueueArgs;
using MessageEventArgs = SELDELOR.ZALVELIX.MessageQueuing.MessageEventArgs;
using MessageQueueType = SELDELOR.ZALVELIX.MessageQueuing.MessageQueueType;
using Timer = System.Timers.Timer;

namespace SELDELOR.Abby.ControllerService;

internal class ControllerService : ServiceBase
{
    /// <summary>
    /// Read only by LoadConfig, which fetches the active configuration when the display turns on.
    /// </summary>
    private readonly IConfigsClient _configsClient;

    // Controller button indices (0-based)
    private const int ButtonIndexKeyState = 0;       // Button 1 — Key/Card state
    private const int ButtonIndexManagerIndicator = 13; // Button 14 — Manager Indicator
    private const int ButtonIndexBinaryStart = 14;   // Buttons 15-30 — ID Sensor Bit 1-16
    private const int ButtonIndexBinaryEnd = 30;     // exclusive end
    private const int ButtonIndexRangeState = 31;    // Button 32 — Range Sensor

    /// <summary>
    /// Inclusive upper bound of the buttons LogCurrentReading describes, matching the indices 1 to
    /// 12 that polling scans.
    /// </summary>
    private const int NumButtons = 12;

    // Must match the DisplayName in RawGameController.RawGameControllers
    private const string ControllerName = "HID-compliant game controller";

    /// <summary>
    /// Serializes access to _controller and _buttonReading between the timer callback and the
    /// device added and removed events.
    /// </summary>
    private readonly object _lock;
    /// <summary>
    /// Set only by RawControllerAdded for a device whose DisplayName equals ControllerName, and
    /// cleared by RawControllerRemoved.
    /// </summary>
    private RawGameController _controller;
    private readonly CustomMessageQueue _messageQueueControl; // custom message queue variable for Control messages
    private readonly CustomMessageQueue _messageQueueIdentity; // custom message queue variable for Identity messages
    /// <summary>
    /// Fires PollingElapsed every PollingInterval milliseconds once an active Display message
    /// starts it.
    /// </summary>
    private readonly Timer _polling;
    private readonly bool _verboseLogging;
    /// <summary>
    /// Step sent with the next control message; it starts at StepMax so the first accepted press
    /// sends Step0.
    /// </summary>
    private RotationSensorStep _currentDiscreteStepValue;

    private int _buttonCount;
    /// <summary>
    /// Baseline reading that each tick compares against and then replaces; it is sized to the
    /// device's button count.
    /// </summary>
    private bool[] _buttonReading;
    /// <summary>
    /// Null until a Config message or an active Display message arrives; ProcessInputChange drops
    /// input while it is null.
    /// </summary>
    private ConfigMessage _activeConfig;

    /// <summary>
    /// Used to read incoming Config and Display messages, with property names matched regardless of
    /// case.
    /// </summary>
    private readonly JsonSerializerOptions _options = new()
    {
        PropertyNameCaseInsensitive = true,
        IncludeFields = true
    };

    /// <summary>
    /// Gates both polling and sending; Config and Display messages both set it, and a missing flag
    /// gives false.
    /// </summary>
    private bool _isDisplayActive;

    private System.ComponentModel.IContainer components;

    public ControllerService()
    {
        _lock = new object();
        _currentDiscreteStepValue = RotationSensorStep.StepMax;

        InitializeComponent();

        // If any queue is missing, the constructor returns here, so no timer, send queues,
        // listeners or device handlers are set up.
        if (!CustomMessageQueue.AllQueuesInstalled())
        {
            SystemEventLogger.WriteEntry("Some or all Message Queues are not installed",
                SystemEventLogType.ControllerService, EventLogEntryType.Warning);
            return;
        }

        _configsClient = new ConfigsClient();

        // Both app settings must be present and must parse, or the constructor throws.
        var interval = int.Parse(ConfigurationManager.AppSettings["PollingInterval"]);
        _polling = new Timer(interval);
        _polling.Elapsed += PollingElapsed;
        SystemEventLogger.WriteEntry($"Polling interval set to {interval} milliseconds",
            SystemEventLogType.ControllerService, EventLogEntryType.Information);

        _verboseLogging = bool.Parse(ConfigurationManager.AppSettings["VerboseLogging"]);

        _messageQueueControl = new CustomMessageQueue(new CustomMessageQueueArgs
        {
            QueueName = MessageQueueType.Control
        });
        _messageQueueIdentity = new CustomMessageQueue(new CustomMessageQueueArgs
        {
            QueueName = MessageQueueType.Identity
        });

        // Listeners are attached only after the timer and send queues exist, because their
        // callbacks use both.
        InitializeMessageQueueListeners();

        // Until a matching controller is added, _controller stays null and InitCurrentReading
        // throws.
        RawGameController.RawGameControllerAdded += RawControllerAdded;
        RawGameController.RawGameControllerRemoved += RawControllerRemoved;
    }

    private void InitializeMessageQueueListeners()
    {
        // The listener objects are not stored; they are created only so their callbacks run for
        // the Config and Display queues.
        new CustomMessageQueue(new CustomMessageQueueArgs
        {
            QueueName = MessageQueueType.Config,
            MessageReceivedCallback = MessageReceivedConfigController
        });

        new CustomMessageQueue(new CustomMessageQueueArgs
        {
            QueueName = MessageQueueType.Display,
            MessageReceivedCallback = MessageReceivedDisplayController
        });
    }

    private void LoadConfig()
    {
        // Maps the API's details into the same ConfigDetailMessage shape that Config messages
        // carry, so GetConfigDetail works with either source.
        var config = _configsClient.GetActiveDetails();
        _activeConfig = new ConfigMessage
        {
            ConfigDetails = config.ConfigDetails.Select(x => new ConfigDetailMessage
            {
                ControlTypeId = x.Phidget.Id,
                ControlStyleType = new ControlStyleTypeMessage
                {
                    Id = x.PhidgetStyleType.Id,
                    IsIncremental = x.PhidgetStyleType.IsIncremental
                },
                ResponseType = new ResponseTypeMessage
                {
                    Id = x.ResponseType.Id
                }
            })
        };
        SystemEventLogger.WriteEntry(
            $"The configuration '{config.Description}' has been activated",
            SystemEventLogType.ControllerService, EventLogEntryType.Information);
    }

    /// <summary>
    /// Sends one Control message for a single changed button. Input is dropped when no config is
    /// active, when the display is off, or when a momentary button is not in its triggering state.
    /// Otherwise it advances the step and sends the button index with the new step value.
    /// </summary>
    private void ProcessInputChange(Tuple<short, bool> controlMessage, int controlStyleTypeId)
    {
        try
        {
            if (_activeConfig == null)
                return;
            if (_isDisplayActive == false)
                return;

            var sensorId = controlMessage.Item1;
            var state = controlMessage.Item2;

            switch (controlStyleTypeId)
            {
                case ControlStyleTypeId.OnOnly when !state:
                case ControlStyleTypeId.OffOnly when state:
                    return; // skip processing when a momentary button is not in its triggering state
            }

            // The step advances before sending, so successive presses send Step0, Step1, Step2,
            // Step3 and StepMax, then Step0 again.
            SetDiscreteStepValue();

            _messageQueueControl.Send(CreateMessageBodyFromButton(sensorId, (int)_currentDiscreteStepValue));
        }
        catch (Exception ex)
        {
            // The error is logged and swallowed, so the calling tick still goes on to the identity
            // and range checks.
            SystemEventLogger.WriteEntry("ProcessInputChange: " + ex.Message, SystemEventLogType.ControllerService,
                EventLogEntryType.Error);
        }
    }

    /// <summary>
    /// Cycles the step from Step0 to Step1, Step2, Step3 and StepMax; StepMax and any other value
    /// fall to the default branch and go back to Step0.
    /// </summary>
    private void SetDiscreteStepValue()
    {
        switch (_currentDiscreteStepValue)
        {
            case RotationSensorStep.Step0:
                _currentDiscreteStepValue = RotationSensorStep.Step1;
                break;

            case RotationSensorStep.Step1:
                _currentDiscreteStepValue = RotationSensorStep.Step2;
                break;

            case RotationSensorStep.Step2:
                _currentDiscreteStepValue = RotationSensorStep.Step3;
                break;

            case RotationSensorStep.Step3:
                _currentDiscreteStepValue = RotationSensorStep.StepMax;
                break;

            default:
                _currentDiscreteStepValue = RotationSensorStep.Step0;
                break;
        }
    }

    /// <summary>
    /// Captures the baseline that PollingElapsed compares against. It throws when no matching
    /// controller has been adopted, which stops the Display handler before it starts the timer.
    /// </summary>
    private void InitCurrentReading()
    {
        var message = new StringBuilder();
        message.AppendLine("InitCurrentReading()");
        message.AppendLine("---------------------");

        if (_controller == null)
        {
            SystemEventLogger.WriteEntry("InitCurrentReading()\nController hardware was not found. Check that it exists and is connected to a USB port.",
                SystemEventLogType.ControllerService, EventLogEntryType.Error);
            throw new ApplicationException("Hardware controller not found");
        }

        // PollingElapsed reads fixed indices up to ButtonIndexRangeState, so the device needs at
        // least 32 buttons.
        _buttonCount = _controller.ButtonCount;
        message.AppendLine($"Number of buttons: {_buttonCount}");

        SystemEventLogger.WriteEntry(message.ToString(), SystemEventLogType.ControllerService, EventLogEntryType.Information);

        // get current reading so we will have something to use for comparisons in the polling event
        _buttonReading = new bool[_buttonCount];
        // The empty switch and axis arrays mean only button states are read.
        var switchReading = Array.Empty<GameControllerSwitchPosition>();
        var axisReading = Array.Empty<double>();
        _controller.GetCurrentReading(_buttonReading, switchReading, axisReading);

        LogCurrentReading();
    }

    /// <summary>
    /// Replaces the active configuration with the one in the message and takes its display flag; it
    /// neither starts nor stops the timer.
    /// </summary>
    private void MessageReceivedConfigController(object source, MessageEventArgs e)
    {
        try
        {
            var deserialized = JsonSerializer.Deserialize<ConfigMessage>(e.MessageBody, _options);
            // Select is deferred, so the details are projected again each time GetConfigDetail
            // enumerates them; a null payload leaves ConfigDetails null.
            _activeConfig = new ConfigMessage { Description = deserialized?.Description, ConfigDetails = deserialized?.ConfigDetails.Select(x => new ConfigDetailMessage
            {
                ControlTypeId = x.ControlTypeId,
                ControlStyleType = new ControlStyleTypeMessage
                {
                    Id = x.ControlStyleType.Id,
                    IsIncremental = x.ControlStyleType.IsIncremental
                },
                ResponseType = new ResponseTypeMessage
                {
                    Id = x.ResponseType.Id
                }
            })};
            _isDisplayActive = deserialized?.IsDisplayActive ?? false;

            SystemEventLogger.WriteEntry(
                $"The configuration '{_activeConfig.Description}' has been activated",
                SystemEventLogType.ControllerService, EventLogEntryType.Information);
        }
        catch (Exception ex)
        {
            SystemEventLogger.WriteEntry("MessageReceiveConfigControl" + Environment.NewLine + ex.Message,
                SystemEventLogType.ControllerService, EventLogEntryType.Error);
        }
    }

    /// <summary>
    /// Turns polling on or off according to the message's IsActive flag; a missing flag counts as
    /// off.
    /// </summary>
    private void MessageReceivedDisplayController(object source, MessageEventArgs e)
    {
        try
        {
            var receivedEvent = JsonSerializer.Deserialize<DisplayMessage>(e.MessageBody, _options);

            _isDisplayActive = receivedEvent?.IsActive ?? false;

            // Turning off only stops the timer; the stored reading and the config are kept.
            if (_isDisplayActive == false)
            {
                _polling.Stop();
                return;
            }

            // The order matters: the config is loaded, then the baseline is read, then the timer
            // starts, so the first tick has both to work with. If either step throws, the error is
            // logged and the timer is not started.
            LoadConfig();
            InitCurrentReading();
            _polling.Start();
        }
        catch (Exception ex)
        {
            var message = "MessageReceivedDisplayController" + Environment.NewLine + ex.Message;
            SystemEventLogger.WriteEntry(message, SystemEventLogType.ControllerService, EventLogEntryType.Error);
        }
    }

    /// <summary>
    /// The pair is serialized as a Tuple, so the JSON carries Item1 as the sensor index and Item2
    /// as the value.
    /// </summary>
    private static string CreateMessageBodyFromButton(int sensorId, int sensorValue)
    {
        var messageOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true, IncludeFields = true
        };
        return JsonSerializer.Serialize(new Tuple<int, int>(sensorId, sensorValue), messageOptions);
    }

    /// <summary>
    /// Compares a fresh reading with the baseline and reports the differences. Exactly one changed
    /// control button gives one Control message. A change in the key/card, manager or ID gives one
    /// Identity message. A range change is logged.
    /// </summary>
    private void PollingElapsed(object sender, EventArgs e)
    {
        // This check sits outside the try, so it returns without stopping or restarting the timer.
        if (_isDisplayActive == false)
            return;
        
        try
        {
            // Stopping the timer keeps a slow tick from overlapping the next one; the finally
            // restarts it on every path through the try, including the no-change return.
            _polling.Stop();

            lock (_lock)
            {
                // get the current polling reading
                var currentReading = new bool[_buttonCount];
                var switchReading = Array.Empty<GameControllerSwitchPosition>();
                var axisReading = Array.Empty<double>();
                _controller.GetCurrentReading(currentReading, switchReading, axisReading);

                // if there is no change from previous reading, there is nothing to process
                var noChange = _buttonReading.SequenceEqual(currentReading);
                if (noChange)
                    return;

                // save off current values before re-initializing settings
                var currentKeyCard = _buttonReading[ButtonIndexKeyState];
                var currentManager = _buttonReading[ButtonIndexManagerIndicator];
                var currentRange = _buttonReading[ButtonIndexRangeState];
                // GetDecimalValue reads indices 14 to 29 as one 16-bit number.
                var currentId = GetDecimalValue(_buttonReading);
                var currentButtonValues = new bool[ButtonIndexManagerIndicator]; // exclude key/card, manager, and id sensor bits
                // Index 0 stays false; only indices 1 to 12 are copied.
                for (var i = 1; i < ButtonIndexManagerIndicator; i++)
                    currentButtonValues[i] = _buttonReading[i];

                // save off new values from the polling result
                var pollingKeyCard = currentReading[ButtonIndexKeyState];
                var pollingManager = currentReading[ButtonIndexManagerIndicator];
                var pollingRange = currentReading[ButtonIndexRangeState];
                var pollingId = GetDecimalValue(currentReading);
                var pollingButtonValues = new bool[ButtonIndexManagerIndicator]; // exclude key/card, manager, and id sensor bits
                for (var i = 1; i < ButtonIndexManagerIndicator; i++)
                    pollingButtonValues[i] = currentReading[i];

                // set the current reading to be used for the next polling event
                _buttonReading = currentReading;

                // determine what has changed
                var keyCardHasChanged = pollingKeyCard != currentKeyCard;
                var managerHasChanged = pollingManager != currentManager;
                var rangeHasChanged = pollingRange != currentRange;
                var idHasChanged = pollingId != currentId;

                // determine if control  buttons (excluding key/card, manager, and id sensor bits) have changed
                var controlButtonHasChanged = new bool[ButtonIndexManagerIndicator];
                // Buttons with no config entry stay false and are never reported.
                for (var i = 1; i < ButtonIndexManagerIndicator; i++)
                {
                    var config = GetConfigDetail(i);
                    if(config == null)
                        continue;

                    // For example, an OnOnly button going from false to true counts, and going
                    // from true to false does not; a style other than these three leaves the entry
                    // false.
                    switch (config.ControlStyleType.Id)
                    {
                        case ControlStyleTypeId.OnOff: // if this is a toggle button, then auto changes can occur
                            controlButtonHasChanged[i] = pollingButtonValues[i] != currentButtonValues[i];
                            break;
                        case ControlStyleTypeId.OnOnly: // control actions only occur when momentary switch is pressed
                            controlButtonHasChanged[i] = (
                                pollingButtonValues[i]
                                && !currentButtonValues[i]
                                );
                            break;
                        case ControlStyleTypeId.OffOnly: // control actions only occur when momentary switch is released
                            controlButtonHasChanged[i] = (
                                currentButtonValues[i]
                                && !pollingButtonValues[i]
                                );
                            break;
                    }
                }

                var changedCount = controlButtonHasChanged.Count(b => b);
                // Input is sent only when exactly one control button changed; zero changes, or two
                // or more in the same tick, send nothing.
                if (changedCount == 1)
                {
                    if (_verboseLogging)
                        LogCurrentReading();
                    
                    // IndexOf returns that single index, between 1 and 12, which is used as the
                    // sensor id.
                    var sensorChanged = Array.IndexOf(controlButtonHasChanged, true);
                    var controlMessage = new Tuple<short, bool>((short)sensorChanged,
                        pollingButtonValues[sensorChanged]);
                    var controlStyleTypeId =
                        GetConfigDetail(sensorChanged).ControlStyleType.Id;

                    ProcessInputChange(controlMessage, controlStyleTypeId);
                }

                // if id or control states (key/card, manager) changed, send a new identity event
                if (keyCardHasChanged || managerHasChanged || idHasChanged)
                {
                    // A manager change alone also triggers this message, although only the ID and
                    // the key/card state go into it.
                    var message = CreateMessageBodyFromKeyCard(pollingId, pollingKeyCard);
                    _messageQueueIdentity.Send(message);
                }
                if (rangeHasChanged)
                {
                    // The range sensor uses its own button index as the sensor id, with StepMax
                    // when on and 0 when off, and the message is written to the event log.
                    var message = CreateMessageBodyFromButton(ButtonIndexRangeState, pollingRange ? (int)RotationSensorStep.StepMax : 0);
                    SystemEventLogger.WriteEntry("Sending range event. Message=" + message,
                        SystemEventLogType.ControllerService, EventLogEntryType.Information);
                }
            }
        }
        catch (Exception ex)
        {
            var message = "PollingElapsed" + Environment.NewLine + ex.Message;
            SystemEventLogger.WriteEntry(message, SystemEventLogType.ControllerService, EventLogEntryType.Error);
        }
        finally
        {
            _polling.Start();
        }
    }

    /// <summary>
    /// Returns null when no detail has this id. Single throws when more than one does, and both
    /// calls throw if no config is active.
    /// </summary>
    private ConfigDetailMessage GetConfigDetail(int controlTypeId)
    {
        return _activeConfig.ConfigDetails.All(cd => cd.ControlTypeId != controlTypeId)
            ? null
            : _activeConfig.ConfigDetails.Single(cd => cd.ControlTypeId == controlTypeId);
    }

    /// <summary>
    /// KeyCardId carries the ID only while the key/card button is on; for example, ID 5 with
    /// key/card off serializes KeyCardId as 0.
    /// </summary>
    private static string CreateMessageBodyFromKeyCard(int keyCardId, bool state)
    {
        var message = new IdentityMessage
        {
            KeyCardId = state ? keyCardId : 0
        };
        var messageOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true, IncludeFields = true
        };
        return JsonSerializer.Serialize(message, messageOptions);
    }

    /// <summary>
    /// Adopts an added device only if its DisplayName equals ControllerName, and a later matching
    /// device replaces an earlier one. Other devices are logged and ignored.
    /// </summary>
    private void RawControllerAdded(object sender, RawGameController e)
    {
        var message = new StringBuilder();
        message.AppendLine("RawControllerAdded()");
        message.AppendLine("-----------------------");
        try
        {
            // The lock keeps the controller from being swapped in the middle of a tick that is
            // reading it.
            lock (_lock)
            {
                message.AppendLine("Controller Display Name (from event arg) is " + e.DisplayName + ")");
                if (e.DisplayName != ControllerName)
                {
                    SystemEventLogger.WriteEntry("InitCurrentReading()" + Environment.NewLine +
                                                 "DisplayName (" + e.DisplayName + ") does not match ControllerName (" +
                                                 ControllerName + ")", SystemEventLogType.ControllerService, EventLogEntryType.Error);
                    return;
                }

                _controller = e;
                message.AppendLine("Raw game controller added. Name=" + ControllerName);
                SystemEventLogger.WriteEntry(message.ToString(), SystemEventLogType.ControllerService,
                    EventLogEntryType.Information);
            }
        }
        catch (Exception ex)
        {
            var msg = "RawControllerAdded" + Environment.NewLine + ex.Message;
            SystemEventLogger.WriteEntry(msg, SystemEventLogType.ControllerService, EventLogEntryType.Error);
        }
    }

    /// <summary>
    /// Clears the controller when the removed device is the adopted one, and then, or while none
    /// is adopted, stops polling. The next display-active message restarts polling.
    /// </summary>
    private void RawControllerRemoved(object sender, RawGameController e)
    {
        SystemEventLogger.WriteEntry("Event: RawControllerRemoved()", SystemEventLogType.ControllerService, 
            EventLogEntryType.Information);
        try
        {
            lock (_lock)
            {
                SystemEventLogger.WriteEntry(
                    "Controller Display Name (from event arg) is " + e.DisplayName + ")",
                    SystemEventLogType.ControllerService ,EventLogEntryType.Information);
                if (e == _controller)
                {
                    _controller = null;
                    SystemEventLogger.WriteEntry(
                        "Raw game controller removed. Name=" + ControllerName, SystemEventLogType.ControllerService,
                        EventLogEntryType.Information);
                }

                if (_controller == null)
                    _polling?.Stop();
            }
        }
        catch (Exception ex)
        {
            var msg = "RawControllerRemoved" + Environment.NewLine + ex.Message;
            SystemEventLogger.WriteEntry(msg, SystemEventLogType.ControllerService, EventLogEntryType.Error);
        }
    }

    /// <summary>
    /// Polling starts only from an active Display message, not here.
    /// </summary>
    protected override void OnStart(string[] args)
    {
    }

    protected override void OnStop()
    {
    }

    /// <summary>
    /// For example, with only index 29 set the string is 0000000000000001, which gives 1; with only
    /// index 14 set it gives 32768.
    /// </summary>
    private static int GetDecimalValue(IReadOnlyList<bool> buttonReading)
    {
        return Convert.ToInt32(GetBinaryString(buttonReading), 2);
    }

    private static string GetBinaryString(IReadOnlyList<bool> buttonReading)
    {
        var result = new StringBuilder();
        // The first character comes from index 14, so that bit is the most significant; 16
        // characters always fit in an Int32.
        for (var i = ButtonIndexBinaryStart; i < ButtonIndexBinaryEnd; i++)
        {
            result.Append(buttonReading[i] ? "1" : "0");
        }

        return result.ToString();
    }

    /// <summary>
    /// Writes a readable snapshot of _buttonReading. Configured buttons 1 to 12 come first: on/off
    /// buttons always, other styles only when pressed. Then come the key/card, the range and the ID
    /// in binary and decimal. Any exception, such as having no active config, is logged instead of
    /// thrown.
    /// </summary>
    private void LogCurrentReading()
    {
        try
        {
            var message = new StringBuilder();
            message.AppendLine("LogCurrentReading()");
            message.AppendLine("------------------------");
            var onOff = new StringBuilder();
            var pushbutton = new StringBuilder();
            for (var i = 1; i <= NumButtons; i++)
            {
                var config = GetConfigDetail(i);
                if(config == null)
                    continue;

                switch (config.ControlStyleType.Id)
                {
                    case ControlStyleTypeId.OnOff:
                        var onOffValue = _buttonReading[i] ? "ON" : "OFF";
                        onOff.AppendLine($"On/Off Button {i} is {onOffValue}");
                        break;

                    default:
                        if(_buttonReading[i])
                            pushbutton.AppendLine($"Push Button {i} was pressed");
                        break;
                }
            }

            // Pressed push buttons are listed before on/off states, whatever their index order.
            message.Append(pushbutton);
            message.Append(onOff);

            var keyCardValue = _buttonReading[ButtonIndexKeyState];
            message.AppendLine($"Key/Card: {keyCardValue}");

            var rangeValue = _buttonReading[ButtonIndexRangeState];
            message.AppendLine($"Range: {rangeValue}");

            var binaryString = GetBinaryString(_buttonReading);
            message.AppendLine("Binary: " + binaryString);

            var result = Convert.ToInt32(binaryString, 2).ToString();
            message.AppendLine("Decimal: " + result);

            SystemEventLogger.WriteEntry(message.ToString(), SystemEventLogType.ControllerService, EventLogEntryType.Information);
        }
        catch (Exception ex)
        {
            var msg = "LogCurrentReading()" + Environment.NewLine + ex.Message;
            SystemEventLogger.WriteEntry(msg, SystemEventLogType.ControllerService, EventLogEntryType.Error);
        }
    }

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    ///     true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        ServiceName = "Service1";
    }

    #endregion
}
