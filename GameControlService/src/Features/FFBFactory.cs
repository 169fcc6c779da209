/*
 * Turns game telemetry and the wheel rim angle into a damper strength and hands it to a worker,
 * which applies it to the device on its own schedule. On each Tick the controller checks that a
 * game, telemetry, telemetry data and a wheel are all present. It then computes a speed-based and
 * a reverse-gear damping value from its profile and posts the larger one as a command. The worker
 * keeps only the newest command and applies it in Work under its device lock. It sets damping to
 * zero once a command outlives its duration.
 */
using System;

namespace GameControlService.Features
{
    public class FeatureControllerFFB : FeatureControllerBase
    {
		/// <summary>
		/// Both accessors copy, so editing the returned object, or the object passed in, never
		/// changes what Tick uses.
		/// </summary>
		public FeaturePropertyDynamicFFB Profile
		{
			get
			{
				return _Profile.DeepCopy();
			}
			set
			{
				_Profile = value.DeepCopy();
			}
		}
		FeaturePropertyDynamicFFB _Profile = new FeaturePropertyDynamicFFB();
		IFFBWorker _Worker = new FFBWorker();
		IDeviceAdapterInput _InputAdapter { get; set; } = new NoInputDeviceAdapter();
		/// <summary>
		/// Guards the worker assignment and the rim angle read against the input adapter in use.
		/// </summary>
		object DeviceLocker = new object();

		public FeatureControllerFFB(IFFBWorker FFBWorker)
		{
			lock(DeviceLocker)
			{
				_Worker = FFBWorker;
			}
		}

		public void SetDeviceAdapter(IDeviceAdapterInput InputAdapter)
		{
			_InputAdapter = InputAdapter;
		}

		public void Tick(double deltaTime, double AbsTime)
		{
			// Read once, so a profile set during the tick cannot mix old and new values in one
			// calculation.
			FeaturePropertyDynamicFFB Profile = _Profile;
			GTDataInfo gTData = _TelemetryData;

			bool IsInactive = !_IsGameRunning;
            IsInactive |= !_IsTelemetryRunning;
            if (_TelemetryData == null)
			{
				IsInactive = true;
            }
            IsInactive |= !_IsWheelArrived;
			// Any missing condition sends zero damping, so the wheel is released as soon as the
			// game, telemetry or wheel goes away.
			if(IsInactive)
			{
				SetDamping(0);
				return;
			}

			int CurrentDamping = 0;

			// The stronger of the two effects wins and they are not added. Both values are on the
			// 0..10000 scale.
			CurrentDamping = Math.Max(CurrentDamping, CalcSpeedDamping(gTData, Profile));
			CurrentDamping = Math.Max(CurrentDamping, CalcReverseDamping(gTData, Profile));

			SetDamping(CurrentDamping);
		 
		}

		int CalcSpeedDamping(GTDataInfo gTData, FeaturePropertyDynamicFFB Profile)
		{
			if (!Profile.SpeedDamping.SpeedDampingEnabled)
			{
				return 0;
			}
				
			int SpeedThreshhold = Profile.SpeedDamping.SpeedThreshhold;
			int SpeedThreshholdMax = Profile.SpeedDamping.SpeedThreshholdMax;
			int WheelAngleRange = Profile.SpeedDamping.WheelAngleRange;
			int DamperStrength = Profile.SpeedDamping.DamperStrength; // 0..100%
			
			float speedInKmh = gTData.SpeedInKMH;
			int AbsWheelRim = 0;
			lock (DeviceLocker)
			{
				AbsWheelRim = Math.Abs(_InputAdapter.WheelRimAngleGet());
			}
			// With WheelAngleRange 0 nothing counts as inside, so the division below never divides
			// by zero.
			bool IsInside = AbsWheelRim < WheelAngleRange;
			int DamperValue = 0;
			// A threshold of 0 or below turns speed damping off.
			if (speedInKmh >= SpeedThreshhold && SpeedThreshhold > 0 && IsInside)
			{
				// Example: threshold 100, max 300, strength 50, range 50, rim 10 and speed 200
				// km/h. The limit is 5000, Percent 0.5 gives 2500, and AngleDamping 0.8 gives
				// 2000. Damping falls to zero as the rim nears the edge of the range.
				double AngleDamping = (double)(WheelAngleRange - AbsWheelRim) / (double)WheelAngleRange;
				float DamperAsFactor = DamperStrength / 100f;
				float LimitDamping = 10000.0f * DamperAsFactor;
				if (SpeedThreshhold != SpeedThreshholdMax)
				{
					float Percent = ((speedInKmh - SpeedThreshhold) / (SpeedThreshholdMax - SpeedThreshhold));
					DamperValue = (int)(LimitDamping * Percent);
					// Above the max speed Percent is over 1, so the value is clamped to the limit
					// before the angle factor is applied.
					if (DamperValue > LimitDamping)
					{
						DamperValue = (int)LimitDamping;
					}
					DamperValue = (int)(DamperValue * AngleDamping);
				}
				else
				{
					// Equal thresholds act as a step: the full limit applies from the threshold
					// on, scaled only by the angle.
					DamperValue = (int)(LimitDamping * AngleDamping);
				}
			}
			return DamperValue;
		}

		int CalcReverseDamping(GTDataInfo gTData, FeaturePropertyDynamicFFB Profile)
		{
			if (!Profile.ReverseDamping.ReverseDampingEnabled || !gTData.HasiGear || !gTData.HasSpeedInKMH)
			{
				return 0;
			}

			int FadeStrength = Profile.ReverseDamping.FadeIntesity; // 0..10
			int DamperStrength = Profile.ReverseDamping.DamperStrength; // 0..100%

			int DamperValue = 0;
			// Only reverse gear above 5 km/h counts. Example: speed 10, fade 10 and strength 100
			// give a SpeedFactor of 500 and a value of 10*500+500 = 5500, under the 10000 limit.
			// At 20 km/h the value would be 11000 and is clamped.
			if (gTData.iGear < 0 && gTData.SpeedInKMH > 5)
			{
				int SpeedFactor = (int)(gTData.SpeedInKMH * 50);
				DamperValue = FadeStrength * SpeedFactor + SpeedFactor;
				float DamperAsFactor = DamperStrength / 100f;
				float LimitDamping = 10000.0f * DamperAsFactor;

				if (DamperValue > LimitDamping)
				{
					DamperValue = (int)LimitDamping;
				}
			}
			return DamperValue;
		}

		void SetDamping(int Damping)
		{
			// A duration of int.MaxValue keeps the worker's timeout from ending the effect, and
			// each tick replaces the command anyway.
			_Worker.SetDampingCommand(new FFBDampingCommand(Damping, int.MaxValue));
		}
	}

	public class FeaturePropertyDynamicFFB : ProfileBase, IDeepCopy<FeaturePropertyDynamicFFB>
	{
		public FeaturePropertyFFBSpeedDamping SpeedDamping = new FeaturePropertyFFBSpeedDamping();
		public FeaturePropertyFFBReverseDamping ReverseDamping = new FeaturePropertyFFBReverseDamping();
		public FeaturePropertyDynamicFFB DeepCopy()
		{
			FeaturePropertyDynamicFFB ReturnValue = new FeaturePropertyDynamicFFB();
			ReturnValue.SpeedDamping = this.SpeedDamping.DeepCopy();
			ReturnValue.ReverseDamping = this.ReverseDamping.DeepCopy();
			
			return ReturnValue;
		}
	}

	public class FeaturePropertyFFBSpeedDamping : IDeepCopy<FeaturePropertyFFBSpeedDamping>
	{
		public bool SpeedDampingEnabled = false;
		public int SpeedThreshhold = 100;
		public int SpeedThreshholdMax = 300;
		public int WheelAngleRange = 50;
		public int DamperStrength = 50; // 0..100%

		public FeaturePropertyFFBSpeedDamping DeepCopy()
		{
			FeaturePropertyFFBSpeedDamping ReturnValue = new FeaturePropertyFFBSpeedDamping();
			ReturnValue.SpeedDampingEnabled = this.SpeedDampingEnabled;
			ReturnValue.SpeedThreshhold = this.SpeedThreshhold;
			ReturnValue.SpeedThreshholdMax = this.SpeedThreshholdMax;
			ReturnValue.WheelAngleRange = this.WheelAngleRange;
			ReturnValue.DamperStrength = this.DamperStrength;

			return ReturnValue;
		}
	}

	public class FeaturePropertyFFBReverseDamping : IDeepCopy<FeaturePropertyFFBReverseDamping>
	{
		public bool ReverseDampingEnabled = false;
		public int DamperStrength = 100; // 0..100%
		public int FadeIntesity = 10;

		public FeaturePropertyFFBReverseDamping DeepCopy()
		{
			FeaturePropertyFFBReverseDamping ReturnValue = new FeaturePropertyFFBReverseDamping();
			ReturnValue.ReverseDampingEnabled = this.ReverseDampingEnabled;
			ReturnValue.DamperStrength = this.DamperStrength;
			ReturnValue.FadeIntesity = this.FadeIntesity;

			return ReturnValue;
		}
	}

	public class FFBDampingCommand
	{
		public int Strengths { get; private set; }
		public int Duration { get; private set; } 

		public FFBDampingCommand(int strengths, int duration)
		{
			Strengths = strengths;
			Duration = duration;
		}

		public bool IsExpired(int ShowTimeInMs)
		{
			// Negative times and times past Duration count as expired. A time equal to Duration
			// does not.
			if (ShowTimeInMs < 0 || ShowTimeInMs > Duration)
			{
				return true;
			}
			return false;
		}
	}

	public class FFBWorker : IFFBWorker, IBehaviorWorker
	{
		private object _DeviceLocker = new object();
		private object _CommandLocker = new object();

		IDeviceAdapterFFB _Adapter = new NoDeviceAdapterFFB();
		bool _IsCommandoActive = false;
		/// <summary>
		/// Only the newest command is kept. Earlier ones that Work has not yet picked up are
		/// dropped.
		/// </summary>
		FFBDampingCommand _PendingCommando = null;
		double _CurrentCommandoStartTime = 0.0;
		double _CurrentCommandTime;

		public void DeviceSet(IDeviceAdapterFFB LedAdapter)
		{
			lock (_DeviceLocker)
			{
				_Adapter = LedAdapter;
			}
		}

		public void SetDampingCommand(FFBDampingCommand Commando)
		{
			lock (_CommandLocker)
			{
				_PendingCommando = Commando;
			}
		}

		public void Work(double Time, double DeltaTime)
		{
			// The device lock is held for the whole step so DeviceSet cannot swap the adapter
			// mid-command. The command lock is nested inside and held only briefly.
			lock (_DeviceLocker)
			{
				if (!_Adapter.IsAvailable())
				{
					 return;
				}

				FFBDampingCommand NextCmd = null;
				lock (_CommandLocker)
				{
					if(_PendingCommando != null)
					{
						NextCmd = _PendingCommando;
						// The start time is the Work time at pickup, not the time the command was
						// posted.
						_CurrentCommandoStartTime = Time;
						_PendingCommando = null;
                    }
				}

				if (NextCmd != null)
				{
					_Adapter.SetDampingEffect(NextCmd.Strengths);
					_CurrentCommandTime = NextCmd.Duration;
					_IsCommandoActive = true;
                }
				else
				{
                    // Multiplying by 1000 turns the elapsed Time into milliseconds to compare with
                    // the duration. Once that is exceeded, damping is set to 0 a single time, and
                    // clearing the flag stops it from repeating.
                    double dTimeInMs = (Time - _CurrentCommandoStartTime) * 1000;
                    if ((dTimeInMs <= _CurrentCommandTime) ==  false && _IsCommandoActive)
                    {
						_Adapter.SetDampingEffect(0);
						_IsCommandoActive = false;
                    }
                }
			}
		}

		public void Stop()
		{
			lock (_DeviceLocker)
			{
				// Only an available adapter is told to stop. Any pending command stays queued.
				if (_Adapter.IsAvailable())
				{
					_Adapter.StopDampingEffect();
				}
			}
		}
	}
}
