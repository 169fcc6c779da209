/*
 * Runs the device side of the service. On start it reads the logging settings, opens the desktop
 * and mobile MQTT connections, logs a banner, creates jalnerioMain and hooks its events plus several
 * static library events, builds the Autofac container and subscribes to the incoming queues.
 * Nearly every event handler turns its payload into JSON and publishes it on a queue whose name
 * comes from appSettings under a fixed key. Incoming messages are handled one at a time under a
 * lock and sent to handlers resolved from a new lifetime scope. Stopping cancels, stops the
 * producers, unhooks the events and disposes everything.
 */
using System.Configuration;
using MQTTnet;
using Autofac;
using DriverControlService.HandlerFactory;
using DalviDex;
using LogHelper;
using Microsoft.Win32;
using MqttPublisher;
using MqttSubscriber;
using static DalviDex.JalnerioMain;
using System.Collections.Generic;
using System;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;
using GameControlService;
using DalviDex.Model;
using System.Runtime.CompilerServices;
using DriverControlService.Helpers;
using DalviDex.ItmBroadcast;
using Topshelf;


namespace DriverControlService
{
    /// <summary>
    /// Topshelf builds one instance and calls StartService, StopService and SessionChangeService on
    /// it. The instance owns the container, jalnerioMain and the game control service, and releases
    /// them in Dispose.
    /// </summary>
    internal class DriverControlService : IDisposable
    {
        /// <summary>
        /// Stays null until Initialize reaches its construction and is set back to null in Dispose.
        /// The message handler and the tuning handler use it without a null check.
        /// </summary>
        public JalnerioMain? jalnerioMain;
        /// <summary>
        /// Comes from HandlerBuilder. Only the built container is used after that.
        /// </summary>
        private ContainerBuilder? builder = null;
        /// <summary>
        /// Each incoming message opens a new lifetime scope on this container, so it must be built
        /// before Subscribe runs.
        /// </summary>
        public IContainer? container = null;
        private bool _disposed = false;
        /// <summary>
        /// Cancelled first in StopService and disposed in Dispose.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Held for the whole handling of each incoming message, so messages from all subscribed
        /// queues run strictly one after another and a slow handler delays the rest.
        /// </summary>
        public object subscriberLockobj = new object();
        /// <summary>
        /// Created with the instance and initialized in Initialize. A device detection initializes
        /// it again if its gameControlMain is still null.
        /// </summary>
        public GameControlService.GameControlService gameControlService = new GameControlService.GameControlService();

        public void StartService()
        {
            // Initialize catches its own exceptions, so a setup that stops partway still counts as
            // a successful start for the host.
            try
            {
                Initialize();
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync($"DriverControlService : Error occurred while starting the service. " +
                    $"{exp.Message + exp.InnerException}", true);
            }
        }
        public void StopService()
        {
            try
            {
                // The order is cancel, stop the broadcast and game control producers, remove the
                // handlers, then dispose. If any step throws, the steps after it are skipped and
                // the exception is only logged.
                _cancellationTokenSource.Cancel();
                ItmBroadcastService.Instance.Stop();
                gameControlService.StopService();
                UnsubscribeFromEvents();
                Dispose();
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync($"DriverControlService: Error occurred while stopping the service. " +
                    $"{exp.Message + exp.InnerException}", true);
            }
        }

        public delegate void DelegateDeviceStateChanged();

        //Event user name session change event call
        public void SessionChangeService(SessionChangedArguments? e)
        {
            try
            {
                // Only a session unlock does any work, and a null argument is ignored. Both
                // connections are re-established on a thread-pool task, so the host's
                // session-change callback returns at once.
                if (e is not null && (e.ReasonCode == SessionChangeReasonCode.SessionUnlock))
                {
                    Task.Run(() =>
                    {
                        Publisher.ConnectToMqttAsync();
                        //Mobile app
                        Publisher.ConnectToMobileMqttAsync();
                    });
                }
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync($"DriverControlService: Error occurred while session change." +
                    $"{exp.Message + exp.InnerException}", true);
            }
        }

        private void Initialize()
        {
            // The steps run in a fixed order. An exception at any point skips every later step,
            // for example Subscribe or the broadcast start, and is only logged.
            try
            {
                //To handle logging due to the fact that we are reading logging value just now
                bool.TryParse(ConfigurationManager.AppSettings["EnableLogging"], out LogHelper.LogHelper.EnableLogging);
                // If EnableLogging is missing or not a valid boolean, TryParse sets the flag to
                // false before NLog is set up.
                LoggingService.InitializeNLog();
                // Both connections are opened before any handler is attached and before anything
                // below publishes.
                Publisher.EstablishLocalConnection();
                Publisher.EstablishMobileConnection();
                
                // Load log settings from configuration file
                string logSettingsConfig = ConfigurationFileManager.GetConfigValue("LogSettings");
                // LogSettings is replaced only when the key exists. Otherwise it keeps whatever
                // value it already holds.
                if (logSettingsConfig != null)
                {
                    LogHelper.LogHelper.Instance.LogSettings = JSONHelper.DeSerializeDtoToJSON<LogCategory>(logSettingsConfig);
                }

                // The SDK version is read only to show it in the banner.
                string sdkVersion = FSGetJalnerioSdkVersionString();
                // Applying the driver setup version here
                // And eve if the driver installation is not present then updating it as 1 on all scenario
                Settings.AppVersion = GetAppVersion();
                LogHelper.LogHelper.Instance.LogAsync($"*******************************************************", true);
                LogHelper.LogHelper.Instance.LogAsync($"", true);
                LogHelper.LogHelper.Instance.LogAsync($"            Jalnerio Device Control Service", true);
                LogHelper.LogHelper.Instance.LogAsync($"              Build: 28.10.2026 19:11:48", true);
                // Shows "unknown" when no matching uninstall entry was found in the registry.
                LogHelper.LogHelper.Instance.LogAsync($"                AppVersion: {Settings.AppVersion}", true);
                LogHelper.LogHelper.Instance.LogAsync($"                     SDK: {sdkVersion}", true);
                LogHelper.LogHelper.Instance.LogAsync($"", true);
                LogHelper.LogHelper.Instance.LogAsync($"*******************************************************", true);


                // Game control is initialized before jalnerioMain exists, so the vibration and
                // steering-detected handlers find gameControlMain in place. Handlers are attached
                // right after construction and before the first publish calls on jalnerioMain.
                gameControlService.Initialize();
                jalnerioMain = new JalnerioMain();
                SubscribeToEvents();

                string userContextJson = ConfigurationFileManager.GetConfigValue("UserContext");
                // The vibration handler copies this page value into gameControlMain.
                Settings.CurrentPage = "home";
                jalnerioMain.PublishDeviceList();

                // The container must exist before Subscribe, because the first message received
                // already opens a scope on it.
                builder = HandlerBuilder.BuildHandler();
                container = builder.Build();
                Subscribe();
                // Starts after the HUD layout and telemetry handlers that feed it were attached in
                // SubscribeToEvents.
                ItmBroadcastService.Instance.Start();
                MapperHelper.MapClassObjects();
                jalnerioMain.PublishCalibrationData();
                jalnerioMain.CheckForUpdates();
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync($"DriverControlService : Error occurred while initializing the service. " +
                    $"{exp.Message + exp.InnerException}", true);
            }
        }

        /// <summary>
        /// Scans the 32-bit uninstall entries in the 64-bit HKLM view. It returns the lower-cased
        /// DisplayVersion of the first entry whose lower-cased DisplayName equals one of the two
        /// installer names. The result is "unknown" when the key is absent, nothing matches or an
        /// exception is thrown.
        /// </summary>
        private string GetAppVersion()
        {
            string driverInstalledVersion = "unknown";
            try
            {
                //https://learn.microsoft.com/en-us/dotnet/framework/win32/alternative-methods-for-retrieving-registry-information
                using var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                using (var key = localMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"))
                {
                    if (key != null)
                    {
                        foreach (string keyName in key.GetSubKeyNames())
                        {
                            // The subkey is opened once to test for DisplayName and to read
                            // it. Entries without a DisplayName are skipped.
                            using (RegistryKey? subkey = key.OpenSubKey(keyName))
                            {
                                if (subkey.GetValue("DisplayName") is not null)
                                {
                                    string displayName = Convert.ToString(subkey.GetValue("DisplayName")).ToLower();
                                    if (displayName == "jalnerioappinstaller" || displayName == "jalnerioapp")
                                    {
                                        // A matching entry with no DisplayVersion gives an empty
                                        // string, because Convert.ToString of null returns an
                                        // empty string.
                                        driverInstalledVersion = Convert.ToString(subkey.GetValue("DisplayVersion")).ToLower();
                                        // The first match wins, so the enumeration order of
                                        // GetSubKeyNames decides which entry is used when both
                                        // names are present.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync($"Util::DriverVersionGet failed! " + exp.ToString(), true);
            }

            return driverInstalledVersion;
        }

        private void JalnerioMain_VibrationChangeEvent(object sender, object e)
        {
            try
            {
                // If game control was never initialized, gameControlMain is null. The resulting
                // exception is logged here and no vibration values are sent.
                var gameControlMain = gameControlService.gameControlMain;
                gameControlMain.CurrentPage = Settings.CurrentPage;
                gameControlMain.PopulateVibrationValues();
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync($"Error occurred JalnerioMain_VibrationChangeEvent" +
                    $"{exp.Message + exp.InnerException}", true);
            }
        }

        private bool FSThreadSdkEventHandler_TuningSettingChangedEvent()
        {
            try
            {
                // The two calls pass opposite flag values, so PublishUpdatedTuningSettings runs
                // once with true and once with false whatever the flag holds. The flag only
                // decides which call runs first. Steering and pedal settings are refreshed after
                // both.
                jalnerioMain.PublishUpdatedTuningSettings(DalviDex.JalnerioMain.IsUpdateFromMobile);
                jalnerioMain.PublishUpdatedTuningSettings(!DalviDex.JalnerioMain.IsUpdateFromMobile);
                jalnerioMain.SteeringSettingsChanged();
                jalnerioMain.PopulatePedalsTuningSettings();
            }
            catch (Exception exp)
            {
                LogHelper.LogHelper.Instance.LogAsync($"Error occurred FSThreadSdkEventHandler_TuningSettingChangedEvent" +
                    $"{exp.Message + exp.InnerException}", true);
            }
            // Returns true even after a failure that was logged.
            return true;
        }

        #region EventRegistering
        private void SubscribeToEvents()
        {
            // The jalnerioMain events and the static adapter, HUD store, broadcast and telemetry
            // events are attached only when jalnerioMain exists. The SDK tuning event below is
            // attached in every case. A static event keeps a reference to this instance until its
            // handler is removed.
            if (jalnerioMain != null)
            {
                jalnerioMain.DeviceDetectionEvent += JalnerioMain_DeviceDetectionEvent;
                jalnerioMain.DeviceUnPluggedEvent += JalnerioMain_DeviceUnPluggedEvent;
                jalnerioMain.CalibrationEvent += JalnerioMain_CalibrationEvent;
                jalnerioMain.TuningsSettingsEvent += JalnerioMain_TuningsSettingsEvent;
                jalnerioMain.ShifterChangeEvent += JalnerioMain_ShifterChangeEvent;
                jalnerioMain.HandBrakeChangeEvent += JalnerioMain_HandBrakeChangeEvent;
                jalnerioMain.ClutchChangeEvent += JalnerioMain_ClutchChangeEvent;
                jalnerioMain.ThrottleChangeEvent += JalnerioMain_ThrottleChangeEvent;
                jalnerioMain.PedalsChangeEvent += JalnerioMain_PedalsChangeEvent;
                jalnerioMain.PedalsPressureChangeEvent += JalnerioMain_PedalsPressureChangeEvent;
                jalnerioMain.PodiumPedalsEvent += JalnerioMain_PodiumPedalsEvent;
                jalnerioMain.PodiumPedalsCalibrationEvent += JalnerioMain_PodiumPedalsCalibrationEvent;
                jalnerioMain.PedalsTuningSettingsChangeEvent += JalnerioMain_PedalsTuningSettingsChangeEvent;
                jalnerioMain.SteeringChangeEvent += JalnerioMain_SteeringChangeEvent;
                jalnerioMain.SteeringButtonsChangeEvent += JalnerioMain_SteeringButtonsChangeEvent;
                jalnerioMain.SteeringInputsChangeEvent += JalnerioMain_SteeringInputsChangeEvent;
                jalnerioMain.SteeringMpsChangeEvent += JalnerioMain_SteeringMpsChangeEvent;
                jalnerioMain.SteeringJoystickChangeEvent += JalnerioMain_SteeringJoystickChangeEvent;
                jalnerioMain.SteeringDetectedEvent += JalnerioMain_SteeringDetectedEvent;
                jalnerioMain.SteeringMouseDetectedEvent += JalnerioMain_SteeringMouseDetectedEvent;
                jalnerioMain.VibrationChangeEvent += JalnerioMain_VibrationChangeEvent;
                jalnerioMain.ErrorEvent += JalnerioMain_ErrorEvent;
                jalnerioMain.DriverVersionDisplayEvent += JalnerioMain_DriverVersionDisplayEvent;
                jalnerioMain.MaxTorqueEvent += JalnerioMain_MaxTorqueEvent;
                jalnerioMain.ForceFeedbackTestEvent += JalnerioMain_ForceFeedbackTestEvent;
                jalnerioMain.FullForceTestPedalIndicatorEvent += JalnerioMain_FullForceTestPedalIndicatorEvent;
                jalnerioMain.MobileTuningsSettingsChangedEvent += JalnerioMain_MobileTuningsSettingsChangedEvent;
                jalnerioMain.MobileMaxTorqueEvent += JalnerioMain_MobileMaxTorqueEvent;
                DalviDex.SoftwareUpdateAdapter.SoftwareUpdateEvent += SoftwareAdapter_SoftwareUpdateEvent;
                DalviDex.FirmwareUpdateAdapter.FirmwareUpdateEvent += FirmwareAdapter_FirmwareUpdateEvent;
                DalviDex.ChangeLogAdapter.ChangeLogEvent += ChangeLogAdapter_ChangeLogEvent;
                DalviDex.HudLayoutsStore.Changed += HudLayoutsStore_Changed;
                DalviDex.ItmBroadcast.ItmBroadcastService.Instance.StatusChanged += ItmBroadcast_StatusChanged;
                GameControlService.GameControlService.LiveTelemetryPublished += GameControlService_LiveTelemetryPublished;
            }
            FSThreadSdkEventHandler.TuningSettingChangedEvent += FSThreadSdkEventHandler_TuningSettingChangedEvent;
        }
        private void JalnerioMain_MobileMaxTorqueEvent(object sender, object e)
        {
            // Events that come from the mobile side go to queues keyed with the MobilePublisher
            // prefix. The other handlers use Backend keys.
            Publish(e, false, "MobilePublisherMaxTorqueDisplayQueueName");
        }
        private void JalnerioMain_MobileTuningsSettingsChangedEvent(object sender, object e)
        {
            Publish(e, false, "MobilePublisherTuningsSettingsQueueName");
        }
        private void JalnerioMain_FullForceTestPedalIndicatorEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherFFBTestIndicatorQueueName");
        }

        private void UnsubscribeFromEvents()
        {
            // Runs from StopService and again from Dispose while jalnerioMain is still set.
            if (jalnerioMain is not null)
            {
                jalnerioMain.DeviceDetectionEvent -= JalnerioMain_DeviceDetectionEvent;
                jalnerioMain.DeviceUnPluggedEvent -= JalnerioMain_DeviceUnPluggedEvent;
                jalnerioMain.CalibrationEvent -= JalnerioMain_CalibrationEvent;
                jalnerioMain.TuningsSettingsEvent -= JalnerioMain_TuningsSettingsEvent;
                jalnerioMain.HandBrakeChangeEvent -= JalnerioMain_HandBrakeChangeEvent;
                jalnerioMain.ShifterChangeEvent -= JalnerioMain_ShifterChangeEvent;
                jalnerioMain.ClutchChangeEvent -= JalnerioMain_ClutchChangeEvent;
                jalnerioMain.ThrottleChangeEvent -= JalnerioMain_ThrottleChangeEvent;
                jalnerioMain.PedalsChangeEvent -= JalnerioMain_PedalsChangeEvent;
                jalnerioMain.PedalsPressureChangeEvent -= JalnerioMain_PedalsPressureChangeEvent;
                jalnerioMain.PodiumPedalsEvent -= JalnerioMain_PodiumPedalsEvent;
                jalnerioMain.PodiumPedalsCalibrationEvent -= JalnerioMain_PodiumPedalsCalibrationEvent;
                jalnerioMain.PedalsTuningSettingsChangeEvent -= JalnerioMain_PedalsTuningSettingsChangeEvent;
                jalnerioMain.SteeringChangeEvent -= JalnerioMain_SteeringChangeEvent;
                jalnerioMain.SteeringButtonsChangeEvent -= JalnerioMain_SteeringButtonsChangeEvent;
                jalnerioMain.SteeringInputsChangeEvent -= JalnerioMain_SteeringInputsChangeEvent;
                jalnerioMain.SteeringMpsChangeEvent -= JalnerioMain_SteeringMpsChangeEvent;
                jalnerioMain.SteeringJoystickChangeEvent -= JalnerioMain_SteeringJoystickChangeEvent;
                jalnerioMain.SteeringDetectedEvent -= JalnerioMain_SteeringDetectedEvent;
                jalnerioMain.SteeringMouseDetectedEvent -= JalnerioMain_SteeringMouseDetectedEvent;
                jalnerioMain.VibrationChangeEvent -= JalnerioMain_VibrationChangeEvent;
                jalnerioMain.ErrorEvent -= JalnerioMain_ErrorEvent;
                jalnerioMain.DriverVersionDisplayEvent -= JalnerioMain_DriverVersionDisplayEvent;
                jalnerioMain.MaxTorqueEvent -= JalnerioMain_MaxTorqueEvent;
                jalnerioMain.ForceFeedbackTestEvent -= JalnerioMain_ForceFeedbackTestEvent;
                jalnerioMain.FullForceTestPedalIndicatorEvent -= JalnerioMain_FullForceTestPedalIndicatorEvent;
                jalnerioMain.MobileTuningsSettingsChangedEvent -= JalnerioMain_MobileTuningsSettingsChangedEvent;
                jalnerioMain.MobileMaxTorqueEvent -= JalnerioMain_MobileMaxTorqueEvent;
                DalviDex.SoftwareUpdateAdapter.SoftwareUpdateEvent -= SoftwareAdapter_SoftwareUpdateEvent;
                DalviDex.FirmwareUpdateAdapter.FirmwareUpdateEvent -= FirmwareAdapter_FirmwareUpdateEvent;
                DalviDex.ChangeLogAdapter.ChangeLogEvent -= ChangeLogAdapter_ChangeLogEvent;
                DalviDex.HudLayoutsStore.Changed -= HudLayoutsStore_Changed;
                DalviDex.ItmBroadcast.ItmBroadcastService.Instance.StatusChanged -= ItmBroadcast_StatusChanged;
                GameControlService.GameControlService.LiveTelemetryPublished -= GameControlService_LiveTelemetryPublished;
            }
            FSThreadSdkEventHandler.TuningSettingChangedEvent -= FSThreadSdkEventHandler_TuningSettingChangedEvent;
        }
        //-Backend jalnerioMain events  
        private void JalnerioMain_PedalsPressureChangeEvent(object sender, object e)
        {
            // Each handler of this kind only sends its payload to the queue named by its key. The
            // bool argument of Publish has no effect on what is sent.
            Publish(e, false, "BackendPublisherPedalsPressureChangeQueueName");
        }
        private void JalnerioMain_PedalsChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherPedalsChangeQueueName");
        }
        private void JalnerioMain_PodiumPedalsEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherPodiumPedalsQueueName");
        }
        private void JalnerioMain_PodiumPedalsCalibrationEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherPodiumPedalsCalibrationQueueName");
        }
        private void JalnerioMain_ForceFeedbackTestEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherForceFeedbackTestQueueName");
        }
        private void JalnerioMain_DriverVersionDisplayEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherDriverVersionDisplayQueueName");
        }
        private void JalnerioMain_PedalsTuningSettingsChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherPedalsTuningSettingsChangeQueueName");
        }
        private void JalnerioMain_SteeringButtonsChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherSteeringButtonsQueueName");
        }
        private void JalnerioMain_SteeringInputsChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherSteeringInputsQueueName");
        }
        private void JalnerioMain_SteeringMpsChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherSteeringMpsQueueName");
        }
        private void JalnerioMain_SteeringJoystickChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherSteeringJoystickQueueName");
        }

        private void JalnerioMain_SteeringChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendSteeringChangeQueueName");
        }

        private void JalnerioMain_ErrorEvent(object sender, object e)
        {
            Publish(e, false, "ErrorQueueName");
        }

        private void JalnerioMain_SteeringDetectedEvent(object sender, object e)
        {
            // The steering base data is published first. ITM values are refreshed only when game
            // control already has a wheel thread.
            Publish(e, false, "BackendPublisherSteeringBaseDataQueueName");
            try
            {
                var gameControlMain = gameControlService.gameControlMain;
                if (gameControlMain != null && gameControlMain.m_ThreadDeviceWheelMain != null)
                {
                    gameControlMain.PopulateITMValues(null, true);
                }
            } 
            catch(Exception ex)
            {
                // Logged with false as the second argument, where the other handlers pass true.
                LogHelper.LogHelper.Instance.LogAsync($"DriverControlService : JalnerioMain_SteeringDetectedEvent:" +
                $"{ex.Message.ToString()}", false);
            }          
            
        }

        private void JalnerioMain_SteeringMouseDetectedEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherSteeringMouseDataQueueName");
        }

        private void JalnerioMain_ThrottleChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherThrottleChangeQueueName");
        }

        private void JalnerioMain_ClutchChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherClutchChangeQueueName");

        }
        private void JalnerioMain_HandBrakeChangeEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherHandBrakeChangeQueueName");
        }

        private void JalnerioMain_TuningsSettingsEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherTuningsSettingsQueueName");
        }

        private void JalnerioMain_MaxTorqueEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherMaxTorqueDisplayQueueName");
        }

        private void JalnerioMain_CalibrationEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherCalibrationChangeQueueName");
        }

        private void SoftwareAdapter_SoftwareUpdateEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherSoftwareUpdateQueueName");
        }

        private void FirmwareAdapter_FirmwareUpdateEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherFirmwareUpdateQueueName");
        }

        private void ChangeLogAdapter_ChangeLogEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherChangeLogQueueName");
        }
        private void HudLayoutsStore_Changed(object sender, string json)
        {
            // The payload is already JSON, so it goes to the publisher directly instead of through
            // Publish. It is then handed to the broadcast service.
            Publisher.PublishAsync(ConfigurationManager.AppSettings["BackendPublisherHudLayoutsQueueName"], json);
            ItmBroadcastService.Instance.OnLayoutsChanged(json);
        }

        private void ItmBroadcast_StatusChanged(object sender, string json)
        {
            // Sends the broadcast status JSON without changing it.
            Publisher.PublishAsync(ConfigurationManager.AppSettings["BackendPublisherItmBroadcastQueueName"], json);
        }

        private void GameControlService_LiveTelemetryPublished(object sender, string json)
        {
            // Live telemetry is forwarded only to the broadcast service and is not published here.
            ItmBroadcastService.Instance.OnTelemetry(json);
        }

        private void JalnerioMain_DeviceUnPluggedEvent(object sender, object e)
        {
            // The same payload goes to the backend device queue and, wrapped as a DeviceList
            // message, to the game service queue.
            Publish(e, false, "BackendPublisherDeviceQueueName");
            PublishDeviceListToGameControlService(e);// communication with gameservice 
        }

        private void JalnerioMain_DeviceDetectionEvent(object sender, object? e)
        {
            Publish(e, true, "BackendPublisherDeviceQueueName");

            // The default token can never be cancelled, so the initialization task below always
            // runs once it is queued.
            gameControlService.Token = default(CancellationToken);

            if (e is DeviceModel deviceModel)
            {
                // Game control is initialized only when the payload is a DeviceModel, on a
                // thread-pool task so that the event raiser is not blocked.
                Task.Run(() => InitilizeGameControlService(deviceModel), gameControlService.Token);
            }
        }

        private void InitilizeGameControlService(DeviceModel deviceModel)
        {
            // Initializes only while gameControlMain is null, so later detections leave an
            // existing instance untouched.
            if (gameControlService.gameControlMain == null)
            {
                gameControlService.Initialize();
            }
        }

        private void JalnerioMain_ShifterChangeEvent(object sender, object e)
        {
            Publish(e, true, "BackendPublisherShifterChangeQueueName");
        }

        private void PublishDeviceListToGameControlService(object deviceChangeModel)
        {
            //serialize the devicePlugin change model object to string json object
            string deviceChangeJson = JSONHelper.SerializeDtoToJSON(deviceChangeModel);
            // The payload is serialized first and then stored as the string value of Message.
            // Receivers therefore see the device JSON nested as a string inside the outer object
            // and must deserialize twice.
            BaseMessageModel baseMessageModel = new BaseMessageModel();
            baseMessageModel.Action = "DeviceList";
            baseMessageModel.Message = deviceChangeJson;

            string message = JSONHelper.SerializeDtoToJSON(baseMessageModel);
            Publisher.PublishAsync(ConfigurationManager.AppSettings["BackendToGameServicePublisherDeviceQueueName"], message);
        }

        private void Publish(object? payload, bool IsConnected, string queueName)
        {
            // queueName is an appSettings key, not the queue itself. A missing key gives a null
            // queue name from AppSettings.
            string message = JSONHelper.SerializeDtoToJSON(payload);
            Publisher.PublishAsync(ConfigurationManager.AppSettings[queueName], message);
        }

        private void Subscribe()
        {

            // The handler is attached before SubscribeAsync, so messages that arrive as soon as
            // the subscription is active are not missed.
            Subscriber.MessageReceivedHandler += Subscriber_MessageReceivedHandler;
            // The list holds three queue names and the mobile queue is passed separately. The list
            // includes the queue that PublishDeviceListToGameControlService writes to, so those
            // DeviceList messages can come back through this handler.
            Subscriber.SubscribeAsync(new List<string> { ConfigurationManager.AppSettings["BackendToGameServicePublisherDeviceQueueName"]
                , ConfigurationManager.AppSettings["UIPublisherQueueName"] 
                , ConfigurationManager.AppSettings["BackendListnerFirmwareDeviceQueueName"]},
                ConfigurationManager.AppSettings["MobileUIPublisherQueueName"]);
        }

        private void Subscriber_MessageReceivedHandler(object? sender, string? receivedMessage)
        {
            try
            {
                lock (subscriberLockobj)
                {
                    BaseMessageModel messageReceived;


                    // A message on the FWUPD_UI_POST topic is first read as a firmware model and
                    // passed to jalnerioMain. The code does not return, so that message is also
                    // parsed as a BaseMessageModel and dispatched below.
                    if (sender != null && sender is MqttApplicationMessageReceivedEventArgs arg)
                    {
                        if (!String.IsNullOrEmpty(arg.ApplicationMessage.Topic) &&
                            arg.ApplicationMessage.Topic.ToString() == "FWUPD_UI_POST")
                        {
                            FirmwareVersionDevicesModel deviceModel = (JSONHelper.DeSerializeDtoToJSON<FirmwareVersionDevicesModel>(receivedMessage));
                            jalnerioMain.UpdateFirmwareVersionAction(deviceModel);
                        }
                    }
                    // Every message, from any topic, must deserialize as BaseMessageModel. If it
                    // does not, the exception is caught and logged below.
                    messageReceived = JSONHelper.DeSerializeDtoToJSON<BaseMessageModel?>(receivedMessage);

                    // Each message gets its own lifetime scope from the container, together with
                    // the shared jalnerioMain.
                    MessageHandlerResolver.ResolveAndHandleMessage(container.BeginLifetimeScope(), messageReceived, jalnerioMain);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync($"DriverControlService : Subscriber_MessageReceivedHandler:Error Message: " +
                  $"{ex.Message + ex.InnerException}", true);
            }
        }

        #endregion
        #region Dispose

        public void Dispose()
        {
            // Suppressing finalization skips the finalizer once the managed resources have been
            // released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call does any work. Later calls, including the finalizer after a
            // Dispose, do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose of managed resources here
                    _cancellationTokenSource?.Dispose();
                    // Publisher and Subscriber are static, so this closes the connections for the
                    // whole process, not only for this instance.
                    Publisher.Dispose();
                    Subscriber.Dispose();

                    // Handlers are removed before the field is cleared, because
                    // UnsubscribeFromEvents checks the field for null.
                    if (jalnerioMain != null)
                    {
                        UnsubscribeFromEvents();
                        jalnerioMain = null;
                    }
                   
                    if (container != null)
                    {
                        container.Dispose();
                        container = null;
                    } 
                    if (gameControlService != null)
                    {
                        // When the call comes from StopService, this stops game control a second
                        // time before the reference is dropped.
                        gameControlService.StopService();
                        gameControlService = null;
                    }
                }
                _disposed = true;
            }
        }

        // Finalizer/Destructor
        ~DriverControlService()
        {
            // The finalizer path only marks the object as disposed and releases nothing.
            Dispose(false);
        }

        #endregion
    }
}
