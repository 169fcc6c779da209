/*
 * Drives one vibration device adapter from two sides: any thread queues a command with
 * SetVibrationCommand, and a periodic Work call applies it. Only the newest queued command
 * survives. Work hands its strengths to the adapter at once and records the start time and
 * duration; on later calls it switches the device off once that duration has passed. A command
 * lock guards the hand-over of the pending command, and a separate device lock serialises Work and
 * Stop, so queuing does not wait while the adapter is being driven.
 */
using System;
using System.Linq;

namespace GameControlService.Features
{
    public class VibrationWorker : IVibrationWorker, IBehaviorWorker
    {


        #region Public

        //============================================
        #region Interface IBehaviorWorker

      
        /// <summary>
        /// Periodically called to do the work
        /// </summary>
        /// <param name="Time"></param>
        /// <param name="DeltaTime"></param>
        public void Work(double Time, double DeltaTime)
        {
            // All work, expiry included, is skipped while the adapter is unavailable; a pending
            // command stays queued until the adapter returns or a newer command overwrites it.
            lock (this._DeviceLocker)
            {
                if (!_Adapter.IsAvailable())
                {
                    return;
                }

                this.WorkOnVibration(Time, DeltaTime);
            }
        }

        //============================================
        #endregion Interface IBehaviorWorker

        /// <summary>
        /// set device adapter to use
        /// </summary>
        /// <param name="VibrationAdapter"></param>
        public void DeviceSet(IDeviceAdapterVibration VibrationAdapter)
        {
            // Replaces the adapter that Work and Stop drive from then on.
            _Adapter = VibrationAdapter;
        }

        /// <summary>
        /// Add vibration command to worker, that will do it asynchronously
        /// </summary>
        /// <param name="Commando"></param>
        public void SetVibrationCommand(VibrationCommand Commando)
        {
            // Latest wins: when two commands are queued between Work calls, only the second is
            // ever executed.
            lock (this._CommandLocker)
            {
                // overwrite
                this._PendingCommando = Commando;
            }
        }
        /// <summary>
        /// Device is about to stop
        /// </summary>
        public void Stop()
        {
            // Turns the device off at once; a command still pending is not cleared.
            lock (this._DeviceLocker)
            {
                if (this._Adapter.IsAvailable())
                {
                    this._Adapter.SetOff();
                }
            }
        }

        #endregion Public


        #region Private

        /// <summary>
        /// does the periodic work
        /// </summary>
        /// <param name="Time"></param>
        /// <param name="DeltaTime"></param>
        private void WorkOnVibration(double Time, double DeltaTime)
        {
            VibrationCommand PendingCommando = null;

            //------------------------------------------
            // process vibration command, if any pending
            lock (this._CommandLocker)
            {
                // Taking the command and clearing the slot happen under the queuing lock, so a
                // command queued right afterwards is kept for the next pass instead of being lost.
                if (this._PendingCommando != null)
                {
                    // take it
                    PendingCommando = this._PendingCommando;

                    // Time is in seconds; the expiry check multiplies the difference by 1000 to
                    // compare it with Duration in milliseconds.
                    this._CurrentCommandoStartTime = Time;

                    // prepare for next command
                    this._PendingCommando = null;
                }
            }

            if (PendingCommando != null)
            {
                // execute
                this._Adapter.SetVibrationStrength(PendingCommando.Strengths);

                // Each new command restarts the timer, so a caller that resends on every tick
                // keeps the device vibrating without gaps.
                this._CurrentCommandTime = PendingCommando.Duration;
                this._IsCommandoActive = true;

                // Returning here skips the expiry check on the pass where a command starts, so
                // even a duration of 0 stays on for at least one Work interval.
                return;
            }


            //------------------------------------------
            // check, if current command terminates

            double cmdTimeMs = (Time - this._CurrentCommandoStartTime) * 1000.0d;

            // Example: a command started at 10.0 s with a 250 ms duration is checked at 10.3 s;
            // 300 ms > 250 ms, so the device is turned off.
            if (cmdTimeMs > this._CurrentCommandTime)
            {
                // The active flag makes SetOff go out once per command instead of on every later
                // Work call.
                if (this._IsCommandoActive)
                {
                    // terminate it
                    this._Adapter.SetOff();
                    this._IsCommandoActive = false;
                }
            }
           
        }

        #endregion Private

        /// <summary>
        /// manage access to device from different threads
        /// </summary>
        private Object _DeviceLocker = new Object();

        /// <summary>
        /// control access to pending commando
        /// </summary>
        private Object _CommandLocker = new Object();

        /// <summary>
        /// vibration device adapter to drive
        /// </summary>
        private IDeviceAdapterVibration _Adapter = new NoVibrationDeviceAdapter();

        /// <summary>
        /// vibration command to do, as soon as possible
        /// </summary>
        private VibrationCommand _PendingCommando = new VibrationCommand(new Int32[0], 0);

        /// <summary>
        /// is a commando currently active?
        /// </summary>
        private bool _IsCommandoActive = false;

        /// <summary>
        /// start for current commando command
        /// </summary>
        private double _CurrentCommandoStartTime = 0.0;

        /// <summary>
        /// time, the current commando should be active, in ms
        /// </summary>
        private double _CurrentCommandTime = 0;
    }

}
