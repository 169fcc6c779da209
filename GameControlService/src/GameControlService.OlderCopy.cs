/*
 * Bridges a game-control engine and a message bus in both directions. Initialize creates the
 * engine and attaches handlers to its events and to static telemetry and save-load events. It then
 * builds the Autofac container and only after that starts listening on the subscriber. Every
 * outgoing event goes through Publish, which serializes the payload to JSON and sends it to the
 * queue whose name is read from app settings under a fixed key. Incoming messages are handled one
 * at a time under a lock and routed through the container, together with the engine. Stopping
 * detaches handlers, drops the engine, and disposes the container and the logger.
 */
using Autofac;
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using GameControlService.HandlerFactory;
using GameControlService.Model;
using MqttPublisher;
using MqttSubscriber;
using System;
using System.Configuration;
using System.Threading;

namespace GameControlService
{
    /// <summary>
    /// Owns the engine instance and the IOC container for the life of the service. StartService and
    /// StopService are the entry points, and the Dispose pattern makes the cleanup run at most
    /// once.
    /// </summary>
    public class GameControlService : IDisposable
    {
        /// <summary>
        /// Null before Initialize and after stop or dispose. Both the telemetry handlers and the
        /// message callback test it to decide whether the engine is live.
        /// </summary>
        public GameControlMain gameControlMain;
        private ContainerBuilder builder;
        public IContainer container;
        /// <summary>
        /// Taken by the subscriber callback so that only one incoming message is deserialized and
        /// dispatched at a time.
        /// </summary>
        public object subscriberLockobj = new object();
        /// <summary>
        /// Set by Dispose(bool). Once it is true, later Dispose calls do nothing.
        /// </summary>
        public bool IsDisposed;

        public CancellationTokenSource CancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Filled from CancellationTokenSource in Initialize and left at its default value until
        /// then.
        /// </summary>
        public CancellationToken Token;

        public delegate void DelegateDeviceStateChanged();

        /// <summary>
        /// Initialize already catches and logs its own failures, so a setup that stops midway still
        /// returns here normally.
        /// </summary>
        public void StartService()
        {
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                LogHelper.LOG_LEVEL.ERROR.Trace("GameControlService : Error occurred while starting the service. " + ex.Message + ex.InnerException);
            }
        }

        public void StopService()
        {
            try
            {
                // Detaching and nulling the engine here means the Dispose call below finds
                // gameControlMain null and skips its own unsubscribe.
                lock (subscriberLockobj)
                if (gameControlMain != null)
                {
                    UnsubscribeEvents();
                    gameControlMain = null;
                }
                Dispose();
                // Runs even when Dispose has already run, because Dispose(bool) uninitializes the
                // logger only on its first call.
                LogHelper.LOGGER.Uninitialize();
            }
            catch (Exception ex)
            {
                LogHelper.LOG_LEVEL.ERROR.Trace("GameControlService : Error occurred while stopping the service. " + ex.Message + ex.InnerException);
            }
        }

        public void Initialize()
        {
            try
            {
                // TryParse writes into the static flag, and the ternary keeps that value only on
                // success. For example, "True" gives true, while a missing key or "yes" gives
                // false.
                LogHelper.LogHelper.EnableLogging = Boolean.TryParse(ConfigurationManager.AppSettings["EnableLogging"], out LogHelper.LogHelper.EnableLogging) ? LogHelper.LogHelper.EnableLogging : false;
                // Starts the logger before any other step so that failures later in Initialize can
                // be traced.
                LogHelper.LOGGER.Initialize();

                Token = CancellationTokenSource.Token;

                gameControlMain = new GameControlMain();
                // Handlers are attached before InitializeGameData, so any events it raises while
                // loading game data are already published.
                SubscribeEvents();
                gameControlMain.InitializeGameData();

                //Build the IOC container
                builder = HandlerBuilder.BuildHandler();
                // The container must exist before Subscribe, because each incoming message
                // resolves its handler from it.
                container = builder.Build();


                Subscribe();
            }
            catch (Exception ex)
            {
                LogHelper.LOG_LEVEL.ERROR.Trace("GameControlService : Error occurred while initializing the service. " + ex.Message + ex.InnerException);
            }
        }

        private void SubscribeEvents()
        {
            gameControlMain.DynamicFFBEvent += GameControlMain_DynamicFFBEvent;
            gameControlMain.VibrationEvent += GameControlMain_VibrationEvent;
            // These are static events. The handlers keep this instance reachable from the static
            // telemetry class until they are removed.
            PCThreadGameTelemetry.ITMMobileChangeEvent += new EventHandler<object>(FeatureControllerITMMobile_ITMMobileChangeEvent);
            PCThreadGameTelemetry.TelemetryDataChangeEvent += new EventHandler<object>(FeatureControllerTelemetryData_TelemetryDataChangeEvent);
            gameControlMain.AvailableGamesEvent += GameControlMain_AvailableGamesEvent;
            gameControlMain.GameProfilesListEvent += GameControlMain_GameProfilesListEvent;
            gameControlMain.ActiveProfileEvent += GameControlMain_ActiveProfileEvent;
            gameControlMain.ITMEvent += GameControlMain_ITMEvent;
            gameControlMain.ProfileSummaryEvent += GameControlMain_ProfileSummaryEvent;
            gameControlMain.LEDStatusEvent += GameControlMain_LEDStatusEvent;
            gameControlMain.LEDStateEvent += GameControlMain_LEDStateEvent;
            PCViewModelSaveLoad.GameSupportSettingsEvent += new EventHandler<object>(PCViewModelSaveLoad_GameSupportSettingsEvent);
            gameControlMain.DisplayLEDChangeEvent += GameControlMain_DisplayLEDChangeEvent;
            gameControlMain.RevLEDChangeEvent += GameControlMain_RevLEDChangeEvent;
            gameControlMain.ButtonLedChangeEvent += GameControlMain_ButtonLEDChangeEvent;
            gameControlMain.FlagLedChangeEvent += new System.EventHandler<FlagLedModel>(GameControlMain_FlagLedChangeEvent);
            gameControlMain.RevLEDBaseChangeEvent += GameControlMain_RevLedBaseChangeEvent;
        }

        void GameControlMain_LEDStateEvent(object sender, LEDStateModel e)
        {
            Publish(e, false, "BackendPublisherLEDStateQueueName");
        }

        void GameControlMain_LEDStatusEvent(object sender, LEDStatusModel e)
        {
            Publish(e, false, "BackendPublisherLEDStatusQueueName");
        }

        void GameControlMain_ProfileSummaryEvent(object sender, ProfileSummaryModel e)
        {
            Publish(e, false, "BackendPublisherProfileSummaryQueueName");
        }

        void GameControlMain_DisplayLEDChangeEvent(object sender, object e)
        {
            Publish(e, true, "BackendPublisherLEDIndicatorQueueName");
        }

        void GameControlMain_RevLEDChangeEvent(object sender, object e)
        {
            Publish(e, true, "BackendPublisherRevLedProfileQueueName");
        }
        void GameControlMain_ButtonLEDChangeEvent(object sender, object e)
        {
            Publish(e, true, "BackendPublisherButtonLedProfileQueueName");
        }
        void GameControlMain_FlagLedChangeEvent(object sender, object e)
        {
            Publish(e, true, "BackendPublisherFlagLedProfileQueueName");
        }
        void GameControlMain_RevLedBaseChangeEvent(object sender, object e)
        {
            Publish(e, true, "BackendPublisherRevLedBaseProfileQueueName");
        }

        void PCViewModelSaveLoad_GameSupportSettingsEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherGameSupportSettingsQueueName");
        }

        private void GameControlMain_ActiveProfileEvent(object sender, ActiveProfileModel e)
        {
            Publish(e, false, "BackendPublisherActiveProfileQueueName");
        }

        private void UnsubscribeEvents()
        {
            gameControlMain.DynamicFFBEvent -= GameControlMain_DynamicFFBEvent;
            gameControlMain.VibrationEvent -= GameControlMain_VibrationEvent;
            PCThreadGameTelemetry.ITMMobileChangeEvent -= new EventHandler<object>(FeatureControllerITMMobile_ITMMobileChangeEvent);
            PCThreadGameTelemetry.TelemetryDataChangeEvent -= new EventHandler<object>(FeatureControllerTelemetryData_TelemetryDataChangeEvent);
            gameControlMain.AvailableGamesEvent -= GameControlMain_AvailableGamesEvent;
            gameControlMain.GameProfilesListEvent -= GameControlMain_GameProfilesListEvent;
            gameControlMain.ITMEvent -= GameControlMain_ITMEvent;
            gameControlMain.ActiveProfileEvent -= GameControlMain_ActiveProfileEvent;
            gameControlMain.ProfileSummaryEvent -= GameControlMain_ProfileSummaryEvent;
            gameControlMain.LEDStatusEvent -= GameControlMain_LEDStatusEvent;
            gameControlMain.LEDStateEvent -= GameControlMain_LEDStateEvent;
            PCViewModelSaveLoad.GameSupportSettingsEvent -= new EventHandler<object>(PCViewModelSaveLoad_GameSupportSettingsEvent);
            gameControlMain.DisplayLEDChangeEvent -= GameControlMain_DisplayLEDChangeEvent;
            gameControlMain.RevLEDChangeEvent -= GameControlMain_RevLEDChangeEvent;
            gameControlMain.ButtonLedChangeEvent -= GameControlMain_ButtonLEDChangeEvent;
            gameControlMain.FlagLedChangeEvent -= new System.EventHandler<FlagLedModel>(GameControlMain_FlagLedChangeEvent);
            gameControlMain.RevLEDBaseChangeEvent -= GameControlMain_RevLedBaseChangeEvent;
        }

        private void GameControlMain_GameProfilesListEvent(object sender, GameProfileListModel e)
        {
            Publish(e, false, "BackendPublisherProfileListQueueName");
        }

        private void FeatureControllerITMMobile_ITMMobileChangeEvent(object sender, object e)
        {
            // While no game is running, an empty ITMMobileModel is published instead of the
            // incoming payload. The same happens if the engine or its telemetry thread is null.
            Features.Feature_ITMMobile.ITMMobileModel itmMObileModel = this.gameControlMain != null && this.gameControlMain.m_ThreadGameTelemetry != null && this.gameControlMain.m_ThreadGameTelemetry.m_IsGameRunning ? e as Features.Feature_ITMMobile.ITMMobileModel : new Features.Feature_ITMMobile.ITMMobileModel();
            Publish(itmMObileModel, false, "BackendPublisherITMMobileQueueName");
        }

        private void FeatureControllerTelemetryData_TelemetryDataChangeEvent(object sender, object e)
        {
            // The same running-game check as the ITM mobile handler applies here. Otherwise a
            // default TelemetryData is sent.
            TelemetryData telemetryData = this.gameControlMain != null && this.gameControlMain.m_ThreadGameTelemetry != null && this.gameControlMain.m_ThreadGameTelemetry.m_IsGameRunning ? e as TelemetryData : new TelemetryData();
            Publish(telemetryData, false, "BackendPublisherTelemetryDataQueueName");
        }

        private void GameControlMain_AvailableGamesEvent(object sender, GameModel e)
        {
            Publish(e, false, "BackendPublisherAvailableGamesQueueName");
        }

        private void GameControlMain_DynamicFFBEvent(object sender, DynamicFFBModel e)
        {
            Publish(e, false, "BackendPublisherDynamicFFBQueueName");
        }

        private void GameControlMain_VibrationEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherVibrationQueueName");
        }

        private void GameControlMain_ITMEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherITMQueueName");
        }

        private void JalnerioMain_DeviceUnPluggedEvent(object sender, object e)
        {
            Publish(e, false, "BackendPublisherDeviceQueueName");
        }

        private void JalnerioMain_DeviceDetectionEvent(object sender, object e)
        {
            Publish(e, true, "BackendPublisherDeviceQueueName");
        }

        /// <summary>
        /// Shared by every outgoing handler. The queueName argument is an app-settings key, not the
        /// queue itself. For example, "BackendPublisherLEDStateQueueName" is looked up to get the
        /// real queue name.
        /// </summary>
        private void Publish(object payload, bool IsConnected, string queueName)
        {
            try
            {
                string message = JSONHelper.SerializeDtoToJSON(payload);
                // If the key is absent, AppSettings yields null, and that is what PublishAsync
                // receives. The returned task is not awaited, so only exceptions thrown before it
                // is returned reach the catch below.
                Publisher.PublishAsync(ConfigurationManager.AppSettings[queueName], message);
            }
            catch (Exception e)
            {
                LogHelper.LOG_LEVEL.ERROR.Trace("Publish :  Message content." + e.Message);
            }
        }

        private void Subscribe()
        {
            // Attached to the static subscriber only once the container is built. Messages that
            // arrive earlier have no handler here.
            Subscriber.MessageReceivedHandler += new EventHandler<string>(Subscriber_MessageReceivedHandler);
        }

        private void Subscriber_MessageReceivedHandler(object sender, string receivedMessage)
        {
            lock (subscriberLockobj)
            {
                try
                {
                    // A cheap substring check drops any message without the text "Action" before
                    // deserializing. Because StopService nulls gameControlMain first, messages
                    // that arrive after stop are ignored before the container is touched.
                    if (receivedMessage.Contains("Action") && gameControlMain != null)
                    {
                        BaseMessageModel messageModel = JSONHelper.DeSerializeDtoToJSON<BaseMessageModel>(receivedMessage);
                        // Each message gets a fresh lifetime scope from the container, and the
                        // resolver receives that scope along with the engine.
                        MessageHandlerResolver.ResolveAndHandleMessage(this.container.BeginLifetimeScope(), messageModel, gameControlMain);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LOG_LEVEL.ERROR.Trace("Subscriber message recevied error " + ex.Message.ToString());
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes Dispose idempotent, so StopService followed by a host-driven Dispose
            // runs the cleanup only once.
            if (!IsDisposed)
            {
                // False only when called from the finalizer. In that case managed members such as
                // the container and engine are left alone.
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
                   

                    LogHelper.LOGGER.Uninitialize();
                }
                IsDisposed = true;
            }
        }
        public void Dispose()
        {            
            Dispose(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        public void DisposeLogger()
        {
            LogHelper.LOGGER.Uninitialize(); 
        }

        ~GameControlService()
        {
            // Reaches only the IsDisposed flag, because disposing is false.
            Dispose(false);
        }
    }
}
