/*
 * Gives every feature controller a shared record of game, telemetry, wheel and pedal state,
 * updated by virtual event handlers that derived controllers override and extend. Wheel arrival
 * and removal also raise static events shared by all controllers, so a subscriber hears from every
 * instance whose handler reaches this base code.
 */
using LogHelper;
using System;
using System.Linq;

using System.Threading;

namespace GameControlService.Features
{
    public class FeatureControllerBase
    {
        /// <summary>
        /// Each flag is changed only by its matching handler below; a derived override that skips
        /// the base call leaves it unchanged.
        /// </summary>
        protected   bool                _IsGameRunning       = false;
        protected   bool                _IsTelemetryRunning  = false;
        protected   bool                _IsWheelArrived      = false;
        protected   bool                _IsPedalArrived      = false;

        protected Mutex _SyncMutex =  new Mutex();

        /// <summary>
        /// Starts as a wrapper around a fresh GTData so it is non-null before the first telemetry
        /// arrives; TelemetryDataReady replaces it with the caller's reference.
        /// </summary>
        protected GTDataInfo _TelemetryData    =  new GTDataInfo(new GTData(), null);

        public   FeatureControllerBase()    {   }

        //---------------------------------------
        // +++++++++++++	EVENT	++++++++++++++
        //---------------------------------------
        // Events get notified by the FeatureHandler. 
        // Handle Implementation Specific Behavior in derived class via virtual overrides triggerd on events.
        // ------------------------------------------

        // When a Game has been detected.
        public virtual void GameDetected()
        {
            _IsGameRunning = true;
        }
        // When the Game stops.
        public virtual void GameRemoved()
        {
            _IsGameRunning = false;
        }
        //----------------------------------------
        // When receiving Telemetry Data.
        public virtual void TelemetryDataReady(GTDataInfo pCGameTelemetry)
        {
            _IsTelemetryRunning = true;
            _TelemetryData = pCGameTelemetry; 
        }
        // When the Flow of Telemetry data stops.
        public virtual void TelemetryDataStopped()
        {
            _IsTelemetryRunning = false;
        }

        //----------------------------------------
        // When any Device for Wheel is arrived.
        public static event EventHandler<object> DeviceDetectionEvent;
        public virtual void WheelArrived()
        {
            _IsWheelArrived = true;
            try
            {
                // The event is static, so all controller instances share one subscriber list, and
                // the payload is the boxed arrival flag, true here. A subscriber exception is
                // logged instead of thrown, so the caller passing this event to further
                // controllers carries on with them.
                DeviceDetectionEvent?.Invoke(this, _IsWheelArrived);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR,"FeatureControllerBase :" + ex.ToString());
            }
        }
        // When Wheel has been disconnected from USB.
        public static event EventHandler<object> DeviceRemovedEvent;
        public virtual void WheelRemoved()
        {
            _IsWheelArrived = false;
            try
            {
                // Raised with false as payload; subscriber exceptions are logged in the same way.
                DeviceRemovedEvent?.Invoke(this, _IsWheelArrived);
            }
            catch (Exception ex)
            {
                LogHelper.LOGGER.Trace(LOG_LEVEL.ERROR,"FeatureControllerBase :" + ex.ToString());
            }

        }
        //----------------------------------------
        // When any Device for Pedal has been connected.
        public virtual void  PedalArrived()
        {
            _IsPedalArrived = true;
        }
    
        // When Pedal has been disconnected from USB.
        public virtual void PedalRemoved()
        {
            _IsPedalArrived = false;
        }
    }
}
