/*
 * Hosts the game-control layer and relays its events to the message broker, and routes incoming
 * broker messages back into it. Initialize reads the logging and probe flags, creates
 * GameControlMain, wires its events, loads game data, builds the Autofac container and only then
 * listens for messages. Each outgoing event is serialized to JSON and published to a queue whose
 * name is read from appSettings under a per-event key. Live telemetry takes a gated path, with
 * throttling and duplicate suppression, through two fields it shares with the demo-frame handler.
 * StopService or Dispose unhooks the events and releases the container.
 */
namespace GameControlService
{
    using Autofac;
    using global::MqttPublisher;
    using global::MqttSubscriber;
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using System.Threading;
    using global::GameControlService.HandlerFactory;
    using global::GameControlService.Features;
    using global::GameControlService.Features.GameTelemetry;
    using global::GameControlService.Features.TelemetryDemo;
    using Newtonsoft.Json;
    using LogHelper;
    using global::GameControlService.Model;
    using global::GameControlService.Features.Feature_ITMMobile;

    /// <summary>
    /// Lives from StartService to StopService or Dispose; gameControlMain and container are valid
    /// only in between.
    /// </summary>
    public class GameControlService : IDisposable
    {
        /// <summary>
        /// Null before Initialize and after stop or dispose; the telemetry and message handlers
        /// check for null before using it.
        /// </summary>
        public GameControlMain gameControlMain;

        ContainerBuilder builder;

        /// <summary>
        /// Built in Initialize from HandlerBuilder; every incoming action message opens its own
        /// lifetime scope from it.
        /// </summary>
        public IContainer container;

        /// <summary>
        /// Held for the whole handling of an incoming message, so message handlers run one at a
        /// time against gameControlMain.
        /// </summary>
        public object subscriberLockobj = new object();

        /// <summary>
        /// Set once by Dispose(bool); any later Dispose call does nothing.
        /// </summary>
        public bool IsDisposed;

        public CancellationTokenSource CancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Copied from CancellationTokenSource in Initialize and stays the default token until
        /// then.
        /// </summary>
        public CancellationToken Token;

        // Minimum gap between two LiveTelemetry publishes. This is a rate limit only:
        // every frame that passes it is published unchanged, nothing is queued or
        // deferred, and every skipped cycle is counted.
        private const int LiveTelemetryMinIntervalMs = 33;

        // A frame identical to the last one is suppressed within this window;
        // after the window it is sent again as a keep-alive, so a consumer that
        // missed the single change is not left stale.
        private const int LiveTelemetryKeepAliveMs = 1000;

        /// <summary>
        /// Last published live-telemetry JSON, written by both the real-telemetry and the
        /// demo-frame handlers.
        /// </summary>
        private string _LiveTelemetryLastJson = null;
        /// <summary>
        /// Milliseconds from Environment.TickCount64 at the last real-telemetry publish. The
        /// starting 0 lets the first frame pass the rate check, because uptime in milliseconds is
        /// far above 33.
        /// </summary>
        private long _LiveTelemetryLastSentTicks = 0;
        #region InitializeService

        /// <summary>
        /// Initialize catches and logs its own failures, so this outer catch only sees what escapes
        /// it.
        /// </summary>
        public void StartService()
        {
            try
            {
                this.Initialize();
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlService : Error occurred while starting the service. " + ex.Message + ex.InnerException?.ToString());
            }
        }

        /// <summary>
        /// Unsubscribing before nulling gameControlMain means Dispose skips a second unsubscribe
        /// but still releases the container.
        /// </summary>
        public void StopService()
        {
            try
            {
                lock (subscriberLockobj)
                if (gameControlMain != null)
                {
                    UnsubscribeEvents();
                    gameControlMain = null;
                }

                this.Dispose();
                LOGGER.Uninitialize();
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlService : Error occurred while stopping the service. " + ex.Message + ex.InnerException?.ToString());
            }
        }

        /// <summary>
        /// The order matters: the service events are hooked before InitializeGameData so its
        /// startup events are published. The broker subscription comes last, so no message arrives
        /// before the container exists.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Diagnostics default OFF for end users; enable via the EnableLogging setting
                // in App.config when triaging. The logger itself is never shut off.
                bool logEnabled;
                // A missing or unparsable setting makes TryParse return false, so logging stays
                // off unless the value parses as true.
                global::LogHelper.LogHelper.EnableLogging = bool.TryParse(ConfigurationManager.AppSettings["EnableLogging"], out logEnabled) && logEnabled;

                LOGGER.Initialize();

                bool perfEnabled;

                // Same rule as EnableLogging: only a value that parses as true starts the probe.
                if (bool.TryParse(ConfigurationManager.AppSettings["EnablePerfProbe"], out perfEnabled) && perfEnabled)
                {
                    PerfProbe.Start();
                }

                Token = CancellationTokenSource.Token;

                gameControlMain = new GameControlMain();
                SubscribeEvents();

                // Initialize the game-data layer after the event handlers are registered
                // and before the HandlerBuilder / MQTT subscriber setup, so the startup
                // events reach the subscribed handlers.
                try
                {
                    gameControlMain.InitializeGameData();
                }
                catch (Exception gdex)
                {
                    // Game-data failure is not fatal: the container and subscriber are still set
                    // up, so incoming actions are still handled.
                    LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlService : InitializeGameData failed, registering the handlers anyway. " + gdex.ToString());
                }

                builder = HandlerBuilder.BuildHandler();
                container = builder.Build();

                Subscribe();
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "GameControlService : Error occurred while initializing the service. " + ex.Message + ex.InnerException?.ToString());
            }
        }

        /// <summary>
        /// Mixes instance events on gameControlMain with static events on PCThreadGameTelemetry and
        /// PCViewModelSaveLoad and the TelemetryDemoPlayer singleton. The static ones outlive this
        /// object, so UnsubscribeEvents removes them.
        /// </summary>
        private void SubscribeEvents()
        {
            this.gameControlMain.DynamicFFBEvent += GameControlMain_DynamicFFBEvent;
            this.gameControlMain.VibrationEvent += GameControlMain_VibrationEvent;
            PCThreadGameTelemetry.LiveTelemetryChangeEvent += PCThreadGameTelemetry_LiveTelemetryChangeEvent;
            TelemetryDemoPlayer.Instance.Frame += TelemetryDemo_Frame;
            TelemetryDemoPlayer.Instance.StatusChanged += TelemetryDemo_StatusChanged;
            this.gameControlMain.AvailableGamesEvent += GameControlMain_AvailableGamesEvent;

            this.gameControlMain.GameProfilesListEvent += GameControlMain_GameProfilesListEvent;
            this.gameControlMain.ActiveProfileEvent += GameControlMain_ActiveProfileEvent;
            this.gameControlMain.ITMEvent += GameControlMain_ITMEvent;
            this.gameControlMain.ProfileSummaryEvent += GameControlMain_ProfileSummaryEvent;
            this.gameControlMain.LEDStatusEvent += GameControlMain_LEDStatusEvent;
            this.gameControlMain.LEDStateEvent += GameControlMain_LEDStateEvent;
            PCViewModelSaveLoad.GameSupportSettingsEvent += PCViewModelSaveLoad_GameSupportSettingsEvent;
            this.gameControlMain.DisplayLEDChangeEvent += GameControlMain_DisplayLEDChangeEvent;
            this.gameControlMain.RevLEDChangeEvent += GameControlMain_RevLEDChangeEvent;
            this.gameControlMain.ButtonLedChangeEvent += GameControlMain_ButtonLEDChangeEvent;
            this.gameControlMain.FlagLedChangeEvent += GameControlMain_FlagLedChangeEvent;
            this.gameControlMain.RevLEDBaseChangeEvent += GameControlMain_RevLedBaseChangeEvent;
        }

        /// <summary>
        /// Each of these one-line handlers serializes its model and publishes it through Publish to
        /// the queue configured under the named key.
        /// </summary>
        private void GameControlMain_LEDStateEvent(object sender, LEDStateModel e) =>
            this.Publish(e, false, "BackendPublisherLEDStateQueueName");

        private void GameControlMain_LEDStatusEvent(object sender, LEDStatusModel e) =>
            this.Publish(e, false, "BackendPublisherLEDStatusQueueName");

        private void GameControlMain_ProfileSummaryEvent(object sender, ProfileSummaryModel e) =>
            this.Publish(e, false, "BackendPublisherProfileSummaryQueueName");

        /// <summary>
        /// The LED indicator and LED profile handlers pass true as the second argument, while the
        /// others pass false.
        /// </summary>
        private void GameControlMain_DisplayLEDChangeEvent(object sender, object e) =>
            this.Publish(e, true, "BackendPublisherLEDIndicatorQueueName");

        private void GameControlMain_RevLEDChangeEvent(object sender, object e) =>
            this.Publish(e, true, "BackendPublisherRevLedProfileQueueName");

        private void GameControlMain_ButtonLEDChangeEvent(object sender, object e) =>
            this.Publish(e, true, "BackendPublisherButtonLedProfileQueueName");

        private void GameControlMain_FlagLedChangeEvent(object sender, object e) =>
            this.Publish(e, true, "BackendPublisherFlagLedProfileQueueName");

        private void GameControlMain_RevLedBaseChangeEvent(object sender, object e) =>
            this.Publish(e, true, "BackendPublisherRevLedBaseProfileQueueName");

        private void PCViewModelSaveLoad_GameSupportSettingsEvent(object sender, object e) =>
            this.Publish(e, false, "BackendPublisherGameSupportSettingsQueueName");

        private void GameControlMain_ActiveProfileEvent(object sender, ActiveProfileModel e) =>
            this.Publish(e, false, "BackendPublisherActiveProfileQueueName");

        /// <summary>
        /// Also stops the demo player, so it raises no more frames or status updates once the
        /// handlers are gone.
        /// </summary>
        private void UnsubscribeEvents()
        {
            this.gameControlMain.DynamicFFBEvent -= GameControlMain_DynamicFFBEvent;
            this.gameControlMain.VibrationEvent -= GameControlMain_VibrationEvent;
            PCThreadGameTelemetry.LiveTelemetryChangeEvent -= PCThreadGameTelemetry_LiveTelemetryChangeEvent;
            TelemetryDemoPlayer.Instance.Frame -= TelemetryDemo_Frame;
            TelemetryDemoPlayer.Instance.StatusChanged -= TelemetryDemo_StatusChanged;
            TelemetryDemoPlayer.Instance.Stop();
            this.gameControlMain.AvailableGamesEvent -= GameControlMain_AvailableGamesEvent;

            this.gameControlMain.GameProfilesListEvent -= GameControlMain_GameProfilesListEvent;
            this.gameControlMain.ITMEvent -= GameControlMain_ITMEvent;
            this.gameControlMain.ActiveProfileEvent -= GameControlMain_ActiveProfileEvent;
            this.gameControlMain.ProfileSummaryEvent -= GameControlMain_ProfileSummaryEvent;
            this.gameControlMain.LEDStatusEvent -= GameControlMain_LEDStatusEvent;
            this.gameControlMain.LEDStateEvent -= GameControlMain_LEDStateEvent;
            PCViewModelSaveLoad.GameSupportSettingsEvent -= PCViewModelSaveLoad_GameSupportSettingsEvent;
            this.gameControlMain.DisplayLEDChangeEvent -= GameControlMain_DisplayLEDChangeEvent;
            this.gameControlMain.RevLEDChangeEvent -= GameControlMain_RevLEDChangeEvent;
            this.gameControlMain.ButtonLedChangeEvent -= GameControlMain_ButtonLEDChangeEvent;
            this.gameControlMain.FlagLedChangeEvent -= GameControlMain_FlagLedChangeEvent;
            this.gameControlMain.RevLEDBaseChangeEvent -= GameControlMain_RevLedBaseChangeEvent;
        }

        private void GameControlMain_GameProfilesListEvent(object sender, GameProfileListModel e) =>
            this.Publish(e, false, "BackendPublisherProfileListQueueName");

        // Live telemetry feed. The DTO is serialized here, after the rate limit. A frame
        // arriving sooner than LiveTelemetryMinIntervalMs after the last publish, or
        // identical to the last frame sent within LiveTelemetryKeepAliveMs, is skipped
        // and counted via PerfProbe.Count; every other frame is published once, inline.
        public static event EventHandler<string> LiveTelemetryPublished;

        /// <summary>
        /// Worked example: a publish at 1000 ms and a frame at 1020 ms give a 20 ms gap, below 33,
        /// so the frame is counted as SkippedRate. At 1040 ms an identical JSON is 40 ms after the
        /// publish, below 1000, so it is counted as SkippedSame. At 2050 ms the same JSON is 1050
        /// ms later and is published as a keep-alive. Both windows are measured from the last
        /// publish, not the last arrival.
        /// </summary>
        private void PCThreadGameTelemetry_LiveTelemetryChangeEvent(object sender, object e)
        {
            // Demo player owns the tile while it is playing.
            if (TelemetryDemoPlayer.Instance.Active)
            {
                return;
            }

            // TickCount64 is monotonic, so changes to the wall clock cannot stall or burst the
            // feed.
            long nowMs = Environment.TickCount64;

            if ((nowMs - _LiveTelemetryLastSentTicks) < LiveTelemetryMinIntervalMs)
            {
                PerfProbe.Count("LiveTelemetry.SkippedRate");
                return;
            }

            LiveTelemetryModel frame;

            // Publish a clean idle frame when no game is running.
            if (gameControlMain == null || gameControlMain.m_ThreadGameTelemetry == null || !gameControlMain.m_ThreadGameTelemetry.m_IsGameRunning)
            {
                // The default model always serializes to the same JSON, so while idle the
                // duplicate check cuts the feed to about one frame per second.
                frame = new LiveTelemetryModel();
            }
            else
            {
                // A payload that is not a LiveTelemetryModel is replaced by an empty frame instead
                // of failing.
                frame = e as LiveTelemetryModel ?? new LiveTelemetryModel();
            }

            string json;

            try
            {
                // Default serializer behaviour, same as every other DTO publish.
                // Serialized only now - after the rate limit - so skipped cycles
                // cost no serialization at all.
                json = JSONHelper.SerializeDtoToJSON(frame);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "LiveTelemetry serialize failed: " + ex.Message);
                return;
            }

            if (json == _LiveTelemetryLastJson && (nowMs - _LiveTelemetryLastSentTicks) < LiveTelemetryKeepAliveMs)
            {
                PerfProbe.Count("LiveTelemetry.SkippedSame");
                return;
            }

            // Updated only on a real publish, so skipped frames never move either window forward.
            _LiveTelemetryLastJson = json;
            _LiveTelemetryLastSentTicks = nowMs;

            if (PerfProbe.SampleDue("LiveTelemetry"))
            {
                // Sampled frames are logged whole with the same JSON that is about to be
                // published.
                LOGGER.Trace(LOG_LEVEL.ALWAYS, "[PERF-SAMPLE] HW_UI_LiveTelemetryData_GET " + json);
            }

            this.PublishLiveTelemetry(json);
        }

        /// <summary>
        /// The one exit for live telemetry, used by both real and demo frames. It publishes to the
        /// broker, then raises LiveTelemetryPublished with the same JSON for in-process listeners.
        /// </summary>
        private void PublishLiveTelemetry(string Json)
        {
            Publisher.PublishAsync(ConfigurationManager.AppSettings["BackendPublisherLiveTelemetryQueueName"], Json);
            LiveTelemetryPublished?.Invoke(this, Json);
        }

        /// <summary>
        /// One frame of the telemetry demo: same serialize + publish
        /// path as the real telemetry.
        /// </summary>
        private void TelemetryDemo_Frame(object sender, LiveTelemetryModel e)
        {
            // Demo frames bypass both gates and leave _LiveTelemetryLastSentTicks unchanged. When
            // real telemetry resumes, its first frame is compared against the last demo JSON.
            try
            {
                string json = JSONHelper.SerializeDtoToJSON(e);
                _LiveTelemetryLastJson = json; // forget the pre-demo idle frame
                PublishLiveTelemetry(json);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "TelemetryDemo frame failed: " + ex.Message);
            }
        }

        private void TelemetryDemo_StatusChanged(object sender, string json)
        {
            // The status arrives as ready JSON and is published unchanged, with no serialization
            // step.
            Publisher.PublishAsync(ConfigurationManager.AppSettings["BackendPublisherTelemetryDemoQueueName"], json);
        }

        private void GameControlMain_AvailableGamesEvent(object sender, GameModel e) =>
            this.Publish(e, false, "BackendPublisherAvailableGamesQueueName");

        private void GameControlMain_DynamicFFBEvent(object sender, DynamicFFBModel e) =>
            this.Publish(e, false, "BackendPublisherDynamicFFBQueueName");

        /// <summary>Sets the latency source stamp around the publish and clears it afterwards.</summary>
        private void PublishSampled(object e, bool retain, string queueKey)
        {
            // Sets the stamp before the publish; the finally block clears it even when the publish
            // throws, so it cannot attach to a later, unrelated publish.
            LatencySource.Set(LatencySource.NowMicroseconds());
            try
            {
                this.Publish(e, retain, queueKey);
            }
            finally
            {
                LatencySource.Clear();
            }
        }

        private void GameControlMain_VibrationEvent(object sender, object e) =>
            this.PublishSampled(e, false, "BackendPublisherVibrationQueueName");

        private void GameControlMain_ITMEvent(object sender, object e) =>
            this.PublishSampled(e, false, "BackendPublisherITMQueueName");

        private void JalnerioMain_DeviceUnPluggedEvent(object sender, object e) =>
            this.Publish(e, false, "BackendPublisherDeviceQueueName");

        private void JalnerioMain_DeviceDetectionEvent(object sender, object e) =>
            this.Publish(e, true, "BackendPublisherDeviceQueueName");

        /// <summary>
        /// queueName is an appSettings key, looked up on every call, not the queue name itself.
        /// Serialization or publish exceptions thrown here are logged and swallowed, so the event
        /// source never sees them.
        /// </summary>
        private void Publish(object payload, bool IsConnected, string queueName)
        {
            try
            {
                // Default serializer behaviour, same as every other DTO publish.
                string json = JSONHelper.SerializeDtoToJSON(payload);
                Publisher.PublishAsync(ConfigurationManager.AppSettings[queueName], json);
            }
            catch (Exception ex)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "Publish :  Message content." + ex.Message);
            }
        }

        /// <summary>
        /// Hooks the static broker subscriber event; this runs last in Initialize.
        /// </summary>
        private void Subscribe() => Subscriber.MessageReceivedHandler +=
            new EventHandler<string>(Subscriber_MessageReceivedHandler);

        private void Subscriber_MessageReceivedHandler(object sender, string receivedMessage)
        {
            lock (subscriberLockobj)
            {
                try
                {
                    // The cheap text check filters out messages without an "Action" token before
                    // any deserialization. Every message is ignored once gameControlMain has been
                    // cleared by stop or dispose.
                    if (receivedMessage.Contains("Action") && gameControlMain != null)
                    {
                        BaseMessageModel messageModel = JSONHelper.DeSerializeDtoToJSON<BaseMessageModel>(receivedMessage);
                        // Each message gets a fresh lifetime scope from the container, so its
                        // resolved handlers are separate from those of other messages.
                        MessageHandlerResolver.ResolveAndHandleMessage(container.BeginLifetimeScope(), messageModel, gameControlMain);
                    }
                }
                catch (Exception ex)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "Subscriber message recevied error " + ex.Message.ToString());
                }
            }
        }
        #endregion

        #region Dispose

        public delegate void DelegateDeviceStateChanged();

        /// <summary>
        /// disposing is true from Dispose() and false from the finalizer. In the finalizer case
        /// only the flag is set, and no managed object is touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    Subscriber.MessageReceivedHandler -= new EventHandler<string>(Subscriber_MessageReceivedHandler);

                    lock (subscriberLockobj)
                    if (gameControlMain != null)
                    {
                        UnsubscribeEvents();
                        gameControlMain = null;
                    }

                    lock (subscriberLockobj)
                    if (container != null)
                    {
                        container.Dispose();
                        container = null;
                    }

                    LOGGER.Uninitialize();
                }

                this.IsDisposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // The cleanup has already run, so the finalizer is suppressed and will not call
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases only the logger; events, container and gameControlMain are left as they are.
        /// </summary>
        public void DisposeLogger()
        {
            LOGGER.Uninitialize();
        }

        #endregion

        /// <summary>
        /// Runs only if Dispose() was never called, and then only marks the object as disposed.
        /// </summary>
        ~GameControlService()
        {
            Dispose(false);
        }

    }
}
