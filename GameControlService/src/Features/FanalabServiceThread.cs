/*
 * Runs the single loop that drives all feature controllers and workers. Outside callers and a 10
 * ms timer only set auto-reset events. Run waits on all of them, handles the one that fired, and
 * then runs the workers if more than 10 ms have passed since their last run. Each game, telemetry
 * or device event goes to the controller collection and then raises FEATURES_TICK_10MS, so the
 * controllers get a Tick on a following pass. Uninitialize stops the loop through THREAD_EXIT,
 * after which the workers are stopped.
 */
using LogHelper;
using System.Threading;

namespace GameControlService.Features
{
    public class FanalabServiceThread : PCThreadBase
    {
        // Events
        private AutoResetEvent[] _EventsAll = new AutoResetEvent[12];

        private FeatureControllerAggregation _BCControllerCollection;
        private FeatureWorkerAggregation _BCWorkerCollection;

        private System.Timers.Timer _WorkerTimer;
        /// <summary>
        /// Written by the caller's thread and read by Run. Because the event auto-resets, several
        /// ready calls before the thread wakes collapse into one pass that sees only the newest
        /// data.
        /// </summary>
        private GTDataInfo _PCGameTelemetry;
        /// <summary>
        /// Fixed at construction; Run derives relativeSeconds from it, meaning seconds since this
        /// object was created.
        /// </summary>
        private DateTime _StartTime = DateTime.UtcNow;
        private DateTime _LastTickTime = DateTime.UtcNow;


        private DateTime _LastWorkerTickTime = DateTime.UtcNow;

        public FanalabServiceThread(FeatureControllerAggregation bcControllerCollection, FeatureWorkerAggregation bcWorkerCollection)
        {
            _BCControllerCollection = bcControllerCollection;
            _BCWorkerCollection = bcWorkerCollection;

            // Init all Event Handles
            InitEventHandles();

            // Start worker timer synchronizing the service thread to the outside world
            _WorkerTimer = new System.Timers.Timer(10);
            // Enabled here in the constructor, so ticks start before Initialize. The Elapsed
            // handler runs on thread-pool threads and only sets TICK10MS.
            _WorkerTimer.AutoReset = true;
            _WorkerTimer.Elapsed += Timer_Tick;
            _WorkerTimer.Enabled = true;

        }

        private void InitEventHandles()
        {
            foreach (int index in Enumerable.Range(0, _EventsAll.Count()))
            {
                _EventsAll[index] = new AutoResetEvent(false);
            }
        }

        /// <summary>
        /// Run has no branch for TICK10MS: the event only wakes the loop, so the worker interval
        /// check below runs at least about every 10 ms even when nothing else happens.
        /// </summary>
        private void Timer_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.TICK10MS].Set();
        }

        public void GameDetected()
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.GAME_DETECTED].Set();
        }

        public void GameRemoved()
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.GAME_REMOVED].Set();
        }
        public void GameTelemetryDataReady(GTDataInfo pCGameTelemetry)
        {
            // The telemetry is stored before the event is set, so the woken thread reads the new
            // value.
            _PCGameTelemetry = pCGameTelemetry;
            _EventsAll[(int)VELVALIO_TICK_EVENTS.TELEMETRY_DATA_READY].Set();
        }
        public void GameTelemetryDataStopped()
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.TELEMETRY_DATA_STOPPED].Set();
        }

        public void EventWheelArrived(DeviceAdapterAggregation deviceAdapterAggregation)
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.WHEEL_ARRIVED].Set();
        }
        public void EventWheelRemoved()
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.WHEEL_REMOVED].Set();
        }
        public void EventPedalArrived(DeviceAdapterAggregation deviceAdapterAggregation)
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.PEDAL_ARRIVED].Set();
        }
        public void EventPedalRemoved()
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.PEDAL_REMOVED].Set();
        }
        /// <summary>
        /// A property change does no work here; it only requests a controller tick on the service
        /// thread.
        /// </summary>
        public void EventWheelPropertiesSet()
        {
            RaiseEventTick();
        }
        private void RaiseEventTick()
        {
            _EventsAll[(int)VELVALIO_TICK_EVENTS.FEATURES_TICK_10MS].Set();
        }

        public void Initialize()
        {
            LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Initialize");

            _LastTickTime = DateTime.UtcNow;
            _WorkerTimer.Start();
        }

        public void Uninitialize()
        {
            LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Uninitialize");
            m_IsExitRequested = true;
            _WorkerTimer.Stop();
            _EventsAll[(int)VELVALIO_TICK_EVENTS.THREAD_EXIT].Set();
        }

        protected override void Run()
        {
            do
            {
                // When several events are set, WaitAny returns the lowest index and resets only
                // that event. The others stay signalled and are handled on later passes, so
                // lower-numbered events take precedence.
                int eventIndex = WaitHandle.WaitAny(_EventsAll);
                var now = DateTime.UtcNow;

                double elapsedSeconds = (now - _LastTickTime).TotalSeconds;
                double relativeSeconds = (now - _StartTime).TotalSeconds;

                // Exit is checked before any other event, and break skips the worker run for this
                // pass.
                if (eventIndex == (int)VELVALIO_TICK_EVENTS.THREAD_EXIT)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Exit");
                    break;
                }

                if (eventIndex == (int)VELVALIO_TICK_EVENTS.GAME_DETECTED)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: GameDetected");
                    _BCControllerCollection.EventGameDetected();
                    RaiseEventTick();
                }
                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.GAME_REMOVED)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Game Removed");
                    _BCControllerCollection.EventGameRemoved();
                    RaiseEventTick();
                }
                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.TELEMETRY_DATA_READY)
                {
                    using (var _scope = LogHelper.PerfProbe.Measure("Fanalab.TelemetryDataReady"))
                    {
                        _BCControllerCollection.EventTelemetryDataReady(_PCGameTelemetry);
                        RaiseEventTick();
                    }
                }
                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.TELEMETRY_DATA_STOPPED)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: TelemetryData Stopped");
                    _BCControllerCollection.EventTelemetryDataStopped();
                    RaiseEventTick();
                }
                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.WHEEL_ARRIVED)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Wheel Arrived");
                    _BCControllerCollection.EventWheelArrived();
                    RaiseEventTick();
                }
                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.WHEEL_REMOVED)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Wheel Removed");
                    _BCControllerCollection.EventWheelRemoved();
                    RaiseEventTick();
                }
                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.PEDAL_ARRIVED)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Wheel Arrived");
                    _BCControllerCollection.EventPedalArrived();
                    RaiseEventTick();
                }
                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.PEDAL_REMOVED)
                {
                    LOGGER.Trace(LOG_LEVEL.THREAD_BEHAVIOR, $"[FanalabServiceThread]: Wheel Removed");
                    _BCControllerCollection.EventPedalRemoved();
                    RaiseEventTick();
                }

                else if (eventIndex == (int)VELVALIO_TICK_EVENTS.FEATURES_TICK_10MS)
                {
                    using (var _scope = LogHelper.PerfProbe.Measure("Fanalab.Tick"))
                    {
                        // The first argument is the millisecond component (0..999) of
                        // _LastTickTime, not a duration.
                        _BCControllerCollection.Tick(_LastTickTime.Millisecond, relativeSeconds, elapsedSeconds);
                    }
                }

                // Worker max. interval 10ms
                if ((now - _LastWorkerTickTime).TotalMilliseconds > 10d)
                {
                    _LastWorkerTickTime = now;
                    using (var _scope = LogHelper.PerfProbe.Measure("Fanalab.Work"))
                    {
                        _BCWorkerCollection.Work(relativeSeconds, elapsedSeconds);
                    }
                }

                _LastTickTime = now;
            }
            while (true);

            // End of Fanalab
            _BCWorkerCollection.Stop();

        }

    }

}
