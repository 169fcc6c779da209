/*
 * Wheel-base data is refreshed in the background, high-rate device input is reduced to throttled
 * UI events, and tuning changes are pushed to both clients. StartBaseDataRepublishAsync runs at
 * most one rebuild at a time, guarded by _baseDataRepublishRunning. A call that arrives during a
 * rebuild sets _baseDataRepublishPending, and FlushPendingHighFrequencyEvents retries it once 250
 * ms have passed. Steering inputs and pedal pressure are held as the latest value and raised at
 * most once per 16 ms. Paddle highlight-offs are flushed by a 25 ms one-shot timer that re-arms
 * itself. UpdateTuningIndexValue sets the mode and setup index on the SDK, reads the values back
 * into a tuning model, and publishes it together with the torque mode.
 */
using AutoMapper;
using System;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using DalviDex.Model;
using LogHelper;
namespace DalviDex
{
	public partial class JalnerioMain : IDisposable
	{
		/// <summary>
		/// The CompareExchange lets only one rebuild run at a time. A call that arrives mid-rebuild
		/// starts no second task; it marks the work pending so the flush path repeats the rebuild
		/// afterwards with the newest device state.
		/// </summary>
		private void StartBaseDataRepublishAsync()
		{
			if (Interlocked.CompareExchange(ref _baseDataRepublishRunning, 1, 0) != 0)
			{
				_baseDataRepublishPending = true;
				EnsureBaseDataFlushScheduled();
				return;
			}
			_baseDataRepublishStartedMs = Environment.TickCount64;
			Task.Run(() =>
			{
				var changed = false;
				try
				{
					if (m_deviceWheelBase != null && jalnerioDeviceModel?.SteeringWheel != null)
					{
						// The steering wheel model is rebuilt from the device on every run and
						// replaces the previous object, so readers never see a partly updated
						// model.
						jalnerioDeviceModel.SteeringWheel = PopulateSteeringWheelData(m_deviceWheelBase);
						var newData = jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData;
						// Two comparisons are made here. The tuning signature decides `changed`,
						// which controls the latency source and the fast retry. The full JSON of
						// the base data decides whether anything is published, so a change outside
						// tuning still publishes, but with a source of 0.
						var tuningSig = BuildTuningSignature(newData);
						changed = tuningSig != _lastTuningSig;
						_lastTuningSig = tuningSig;
						var baseDataJson = JsonSerializer.Serialize(newData);
						// A rebuild whose serialized data matches the last published data is
						// dropped. _lastTuningSig is updated either way.
						if (baseDataJson != _lastBaseDataSig)
						{
							_lastBaseDataSig = baseDataJson;
							// Use returned source only when tuning actually changed; otherwise leave
							// _baseDataSrcUs set so a later tuning publish can still measure it.
							long baseDataSrcForPublish = 0;
							if (changed)
							{
								baseDataSrcForPublish = _baseDataSrcUs;
								_baseDataSrcUs = 0;
								_baseDataUnchangedPolls = 0;
							}
							// The latency source is set only for this publish and cleared in
							// finally, so a throwing handler cannot leave a stale source for the
							// next unrelated event.
							LatencySource.Set(baseDataSrcForPublish);
							try { PublishSteeringWheelBaseData(newData); }
							finally { LatencySource.Clear(); }
						}
						// Because of short-circuiting, the counter is only incremented on runs
						// where tuning did not change. After BaseDataSrcUnchangedPollLimit such
						// runs in a row, the waiting source timestamp is dropped, so an unrelated
						// later change is not measured against an old input.
						if (!changed && BaseDataSrcUnchangedPollLimit <= ++_baseDataUnchangedPolls)
						{
							_baseDataSrcUs = 0;
							_baseDataUnchangedPolls = 0;
						}
					}
				}
				catch (Exception ex)
				{
					// The work runs inside Task.Run, so the exception is logged here instead of
					// going unobserved. The finally block still runs.
					LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: StartBaseDataRepublishAsync: " + ex.Message, false);
				}
				finally
				{
					// The running flag is released in finally, so a failed rebuild cannot block
					// every later one. It is released before the pending check, so the flush it
					// schedules can start a new rebuild right away.
					Interlocked.Exchange(ref _baseDataRepublishRunning, 0);
					if (changed || _baseDataRepublishPending)
					{
						// Another tuning event fired while this build was in progress (or tuning
						// just changed): force the flush to happen on the next tick instead of
						// waiting for the 250 ms steady-state throttle.
						_baseDataRepublishPending = true;
						// The last-publish time is reset to zero so the 250 ms check passes
						// immediately: with now = 5,000,000 ms, 5,000,000 − 0 ≥ 250.
						_lastBaseDataRepublishMs = 0;
						EnsureBaseDataFlushScheduled();
					}
				}
			});
		}

		/// <summary>
		/// The timer is armed only when the adapter reports pending highlight-offs.
		/// _highlightOffFlushArmed stops repeated calls from pushing the due time back. The timer
		/// is created lazily with infinite due time and period, so it cannot fire until Change is
		/// called.
		/// </summary>
		private void EnsureHighlightOffFlushScheduled()
		{
			if (!SteeringWheelAdapter.HasPendingHighlightOffs)
				return;
			if (Interlocked.CompareExchange(ref _highlightOffFlushArmed, 1, 0) != 0)
				return;
			if (_highlightOffFlushTimer == null)
			{
				_highlightOffFlushTimer = new Timer(_ => HighlightOffFlushTick(), null, Timeout.Infinite, Timeout.Infinite);
			}
			// This is a one-shot timer with no period, so each tick has to re-arm it explicitly.
			_highlightOffFlushTimer.Change(dueTime: 25, period: Timeout.Infinite);
		}

		/// <summary>
		/// The armed flag is cleared first, so highlight-offs that arrive during the publish can
		/// arm the next tick. Without a device or wheel model nothing can be shown, so pending offs
		/// are discarded instead of retried forever.
		/// </summary>
		private void HighlightOffFlushTick()
		{
			Interlocked.Exchange(ref _highlightOffFlushArmed, 0);
			try
			{
				if (m_deviceWheelBase == null || jalnerioDeviceModel?.SteeringWheel == null)
				{
					SteeringWheelAdapter.ClearPendingHighlightOffs();
					return;
				}
				PublishSteeringWheelUpdateToUI();
			}
			catch (Exception ex)
			{
				LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: HighlightOffFlushTick: " + ex.Message, false);
			}
			// This call sits outside the try block, so rescheduling happens even after an
			// exception. The loop repeats about every 25 ms and stops once nothing is pending.
			EnsureHighlightOffFlushScheduled();
		}

		/// <summary>
		/// All three checks use a single `now`. If the wheel model is null, the pending flag and
		/// timestamp are left unchanged, so the next pass retries the base data. The flag is
		/// cleared before the rebuild starts; StartBaseDataRepublishAsync sets it again if a
		/// rebuild is already running.
		/// </summary>
		private void FlushPendingHighFrequencyEvents()
		{
			var now = Environment.TickCount64;
			if (_baseDataRepublishPending && (now - _lastBaseDataRepublishMs >= BaseDataRepublishIntervalMs) && m_deviceWheelBase != null)
			{
				if (jalnerioDeviceModel?.SteeringWheel != null)
				{
					_lastBaseDataRepublishMs = now;
					_baseDataRepublishPending = false;
					StartBaseDataRepublishAsync();
				}
			}
			// Only the latest arguments are kept, and they are raised at most once per 16 ms.
			// Example: with the last publish at 1000 and inputs at 1004, 1008 and 1012, each one
			// overwrites the pending value, and the first pass at or after 1016 raises only the
			// 1012 input. Its source timestamp travels with it and is cleared with it.
			if (_pendingSteeringInputs != null && (now - _lastSteeringInputsPublishMs) >= HighFreqPublishIntervalMs)
			{
				var args = _pendingSteeringInputs;
				var src = _pendingSteeringInputsSrcUs;
				_pendingSteeringInputs = null;
				_pendingSteeringInputsSrcUs = 0;
				_lastSteeringInputsPublishMs = now;
				RaiseSampled(SteeringInputsChangeEvent, this, args, src);
			}
			// Pedal pressure has its own timestamp and pending slot, so it is throttled separately
			// from steering inputs.
			if (_pendingPedalsPressure != null && (now - _lastPedalsPressurePublishMs) >= HighFreqPublishIntervalMs)
			{
				var args = _pendingPedalsPressure;
				var src = _pendingPedalsPressureSrcUs;
				_pendingPedalsPressure = null;
				_pendingPedalsPressureSrcUs = 0;
				_lastPedalsPressurePublishMs = now;
				RaiseSampled(PedalsPressureChangeEvent, this, args, src);
			}
		}

		/// <summary>
		/// MPS, joystick, handbrake and shifter events are not coalesced. They are raised at once,
		/// stamped with the current microsecond time as their source.
		/// </summary>
		public void PublishSteeringMpsChangeEvent(object args)
		{
			RaiseSampled(SteeringMpsChangeEvent, this, args, LatencySource.NowMicroseconds());
		}

		public void PublishSteeringJoystickChangeEvent(object args)
		{
			RaiseSampled(SteeringJoystickChangeEvent, this, args, LatencySource.NowMicroseconds());
		}

		/// <summary>
		/// This copies the eight paddle and axis values from the current state. When there is no
		/// wheel or state data it returns a default model rather than null.
		/// </summary>
		private SteeringInputsModel BuildSteeringInputsModel()
		{
			var sd = jalnerioDeviceModel?.SteeringWheel?.stateData;
			if (sd == null)
			{
				return new SteeringInputsModel();
			}
			return new SteeringInputsModel
			{
				BrakeThrottleRight = sd.BrakeThrottleRight,
				ClutchBytePointRight = sd.ClutchBytePointRight,
				HandbrakeRight = sd.HandbrakeRight,
				AnalogPaddleRight = sd.AnalogPaddleRight,
				BrakeThrottleLeft = sd.BrakeThrottleLeft,
				ClutchBytePointLeft = sd.ClutchBytePointLeft,
				HandbrakeLeft = sd.HandbrakeLeft,
				AnalogPaddleLeft = sd.AnalogPaddleLeft
			};
		}

		/// <summary>
		/// Like clutch, throttle, base data and mouse data, this event is invoked directly, with no
		/// sampling or latency stamp.
		/// </summary>
		public void PublishFullForceTestPedalIndicatorEvent(FullForceTestPedalIndicatorModel args)
		{
			FullForceTestPedalIndicatorEvent?.Invoke(this, args);
		}

		public void PublishHandbrakeChangeEvent(object args)
		{
			RaiseSampled(HandBrakeChangeEvent, this, args, LatencySource.NowMicroseconds());
		}

		public void PublishShifterChangeEvent(object args)
		{
			RaiseSampled(ShifterChangeEvent, this, args, LatencySource.NowMicroseconds());
		}

		public void PublishClutchChangeEvent(object args)
		{
			ClutchChangeEvent?.Invoke(this, args);
		}

		public void PublishThrottleChangeEvent(object args)
		{
			ThrottleChangeEvent?.Invoke(this, args);
		}

		/// <summary>
		/// Base-data subscribers receive this through SteeringDetectedEvent.
		/// </summary>
		public void PublishSteeringWheelBaseData(object args)
		{
			SteeringDetectedEvent?.Invoke(this, args);
		}

		public void PublishSteeringMouseData(object args)
		{
			SteeringMouseDetectedEvent?.Invoke(this, args);
		}

		/// <summary>
		/// The caller's model is changed before the event is raised, so subscribers receive a
		/// device already marked disconnected and without pedals via the wheel base. A failure,
		/// such as null DeviceData, is logged with the error flag set.
		/// </summary>
		public void PublishDeviceUnPluggedEvent(TorroroDeviceModel args)
		{
			try
			{
				args.DeviceData.IsConnected = false;
				args.DeviceData.IsPedalsConnectedViaWB = false;
				DeviceUnPluggedEvent?.Invoke(this, args.DeviceData);
				LogHelper.LogHelper.Instance.LogAsync("PublishDeviceDetectionEvent :" + args.DeviceData?.ToString(), false);
			}
			catch (Exception ex)
			{
				LogHelper.LogHelper.Instance.LogAsync("PublishDeviceDetectionEvent :" + ex.ToString() + ex.InnerException?.ToString(), true);
			}
		}

		/// <summary>
		/// Each call raises exactly one event: MobileMaxTorqueEvent when isFromMobile is true,
		/// otherwise MaxTorqueEvent. The handler is copied to a local so the null check and the
		/// call see the same delegate.
		/// </summary>
		public void PublishMaxTorqueModel(object args, bool isFromMobile = false)
		{
			try
			{
				EventHandler<object>? handler = isFromMobile ? MobileMaxTorqueEvent : MaxTorqueEvent;
				if (handler != null)
				{
					handler(this, args);
				}
			}
			catch (Exception ex)
			{
				LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PublishMaxTorqueModel :" + ex.ToString() + ex.InnerException?.ToString(), false);
			}
		}

		/// <summary>
		/// The result is true only when IsOnHighTorqueMode is set and exactly one of the PodiumDD
		/// and CSDD flags is true. If both or neither are set, neither branch matches and the
		/// result stays false. Example: high torque on with both flags true gives false. An
		/// exception, such as a null m_deviceWheelBase, also returns false after logging.
		/// </summary>
		private bool IsHighTorqueMode()
		{
			try
			{
				bool isHighTorqueMode = false;
				if ((!m_deviceWheelBase.Sdk.IsOnHighTorqueMode && m_deviceWheelBase.Sdk.IsWheelBasePodiumDD && !m_deviceWheelBase.Sdk.IsWheelBaseCSDD) ||
					   (!m_deviceWheelBase.Sdk.IsOnHighTorqueMode && !m_deviceWheelBase.Sdk.IsWheelBasePodiumDD && m_deviceWheelBase.Sdk.IsWheelBaseCSDD))
				{
					isHighTorqueMode = false;
				}
				else if ((m_deviceWheelBase.Sdk.IsOnHighTorqueMode && m_deviceWheelBase.Sdk.IsWheelBasePodiumDD && !m_deviceWheelBase.Sdk.IsWheelBaseCSDD) ||
					   (m_deviceWheelBase.Sdk.IsOnHighTorqueMode && !m_deviceWheelBase.Sdk.IsWheelBasePodiumDD && m_deviceWheelBase.Sdk.IsWheelBaseCSDD))
				{
					isHighTorqueMode = true;
				}
				return isHighTorqueMode;
			}
			catch (Exception ex)
			{
				LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: IsHighTorqueMode :" + ex.ToString() + ex.InnerException?.ToString(), true);
				return false;
			}
		}
		/// <summary>
		/// The cached BaseWheelData is republished without reading the SDK again, always with false
		/// as the third argument.
		/// </summary>
		public void RefreshWheelBaseTuningMenuSettings()
		{
			if (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null && jalnerioDeviceModel.BaseWheelData != null && jalnerioDeviceModel.DeviceData != null)
			{
				PublishTuningSettingModel(jalnerioDeviceModel.BaseWheelData, jalnerioDeviceModel.DeviceData.BaseTypeID, false);
			}
		}
		/// <summary>
		/// The steps run in order: switch the mode if it differs, change the setup index, read
		/// every value back from the SDK, then publish. The method blocks its caller for 100 ms, or
		/// 1.1 s when the mode changes.
		/// </summary>
		public void UpdateTuningIndexValue(TuningIndexModel tuningIndexModel)
		{
			try
			{
				BaseWheelModel newTunningSettings = new BaseWheelModel();
				if (m_deviceWheelBase != null && tuningIndexModel != null && m_deviceWheelBase.Sdk != null && m_deviceWheelBase.Sdk.WheelTuningMenu != null)
				{
					LogHelper.LogHelper.Instance.LogAsync("Update Tunining Index Value Received: Setup Index: " + tuningIndexModel.UserSetupIndex.ToString() + " - IsSimpliedMode: " + tuningIndexModel.SimplifiedMode.ToString(), false);
					if (m_deviceWheelBase.Sdk.WheelTuningMenu.SimplifiedMode != tuningIndexModel.SimplifiedMode)
					{
						m_deviceWheelBase.Sdk.WheelTuningMenu.SimplifiedMode = tuningIndexModel.SimplifiedMode;
						LogHelper.LogHelper.Instance.LogAsync("Mode Changed trigger the Simplified Mode: " + tuningIndexModel.SimplifiedMode.ToString(), false);
						m_deviceWheelBase.Sdk.WheelTuningMenu.TuningMenuModeChange();
						// This wait gives the mode change time to take effect before the setup
						// index is changed and the values are read back.
						Thread.Sleep(1000);
					}
					// The published mode comes from the SDK after the change, not from the
					// request; 0x01 means simplified.
					newTunningSettings.SimplifiedMode = m_deviceWheelBase.Sdk.WheelTuningMenu.SimplifiedMode == 0x01;
					var userSetupIndex = tuningIndexModel.UserSetupIndex;
					if (newTunningSettings.SimplifiedMode)
					{
						// In simplified mode the requested index maps onto SDK indices 6 and 7: 0
						// becomes 6 and any other value becomes 7. For example, a request of 2
						// becomes 7.
						userSetupIndex = userSetupIndex == 0 ? 6 : 7;
					}
					var isSetupIndexChanged = m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndexChange(userSetupIndex);
					Thread.Sleep(100);
					if (isSetupIndexChanged)
					{
						// If the change succeeded but the SDK reports a different index, the index
						// is written directly, with 6 and 7 mapped back to 0 and 1. Example:
						// request 7, SDK reports 3, stored 1. If the SDK already matches, it keeps
						// 6 or 7, and that value is published as UserIndex.
						if (userSetupIndex != m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex)
						{
							if (userSetupIndex == 6)
							{
								userSetupIndex = 0;
							}
							if (userSetupIndex == 7)
							{
								userSetupIndex = 1;
							}
							m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex = userSetupIndex;
						}
					}
					if (newTunningSettings.SimplifiedMode)
					{
						var standardModeTuningSettings = new StandardTuningSettingsModel();
						if (m_deviceWheelBase.Sdk != null && m_deviceWheelBase.Sdk.WheelTuningMenu != null)
						{
							standardModeTuningSettings.UserIndex = m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex;
							// SEN is capped at SteeringWheelSenAuto: SEN 1080 with auto 900
							// publishes 900. The slider step is 90 when auto exceeds 1090,
							// otherwise 10.
							standardModeTuningSettings.SEN = m_deviceWheelBase.Sdk.WheelTuningMenu.SEN > m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto ? m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto : m_deviceWheelBase.Sdk.WheelTuningMenu.SEN;
							standardModeTuningSettings.SenMax = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto;
							standardModeTuningSettings.SenMin = m_deviceWheelBase.Sdk.WheelTuningMenu.SENMin;
							standardModeTuningSettings.SENTickerFrequency = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto > 1090 ? 90 : 10;
							standardModeTuningSettings.BRF = m_deviceWheelBase.Sdk.WheelTuningMenu.BRF;
							standardModeTuningSettings.FFB = m_deviceWheelBase.Sdk.WheelTuningMenu.FFB;
							standardModeTuningSettings.FFBMin = m_deviceWheelBase.Sdk.WheelTuningMenu.FFBMin;
							standardModeTuningSettings.FUL = m_deviceWheelBase.Sdk.WheelTuningMenu.FUL;
							standardModeTuningSettings.IsSENVisible = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
							standardModeTuningSettings.NDP = m_deviceWheelBase.Sdk.WheelTuningMenu.NDP;
							standardModeTuningSettings.NDPMin = m_deviceWheelBase.Sdk.WheelTuningMenu.NDPMin;
							standardModeTuningSettings.DRIMax = m_deviceWheelBase.Sdk.WheelTuningMenu.DRIMax;
							standardModeTuningSettings.DRI = m_deviceWheelBase.Sdk.WheelTuningMenu.DRI;
							if (m_deviceWheelBase.Sdk.UIElementsProperties != null)
							{
								standardModeTuningSettings.IsFULEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULEnabled;
								standardModeTuningSettings.IsFULVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULVisible;
								standardModeTuningSettings.IsFFBEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFBEnabled;
								standardModeTuningSettings.IsNDPEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPEnabled;
								standardModeTuningSettings.IsNDPVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPVisible;
								standardModeTuningSettings.IsDRIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIEnabled;
								standardModeTuningSettings.IsDRIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIVisible;
								standardModeTuningSettings.IsFFSEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSEnabled;
								standardModeTuningSettings.IsFFSVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSVisible;
								standardModeTuningSettings.IsSENEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSENEnabled;
							}
						}
						// These limits are fixed rather than read from the device. The maximums
						// for FFB, FUL and NDP are 100, and the DRI minimum is −5.
						standardModeTuningSettings.FFBMax = 100;
						standardModeTuningSettings.FFBTickerFrequency = 1;
						standardModeTuningSettings.DRITickerFrequency = 1;
						standardModeTuningSettings.DRIMin = -5;
						standardModeTuningSettings.FULMin = 0;
						standardModeTuningSettings.FULMax = 100;
						standardModeTuningSettings.FULTickerFrequency = 1;
						standardModeTuningSettings.NDPMax = 100;
						standardModeTuningSettings.NDPTickerFrequency = 1;
						standardModeTuningSettings.IsFFBVisible = true;
						newTunningSettings.StandardTuningSettings.Add(standardModeTuningSettings);
					}
					else
					{
						// Advanced mode reads many more parameters. As in standard mode,
						// IsSENVisible follows HasWheelBaseTuningMenu rather than
						// UIElementsProperties.
						var advancedModeTuningSettings = new AdvancedTuningSettingsModel();
						if (m_deviceWheelBase.Sdk != null && m_deviceWheelBase.Sdk.WheelTuningMenu != null)
						{
							advancedModeTuningSettings.UserIndex = m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex;
							advancedModeTuningSettings.SEN = m_deviceWheelBase.Sdk.WheelTuningMenu.SEN > m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto ? m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto : m_deviceWheelBase.Sdk.WheelTuningMenu.SEN;
							advancedModeTuningSettings.SenMax = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto;
							advancedModeTuningSettings.SenMin = m_deviceWheelBase.Sdk.WheelTuningMenu.SENMin;
							advancedModeTuningSettings.SENTickerFrequency = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto > 1090 ? 90 : 10;
							advancedModeTuningSettings.BRF = m_deviceWheelBase.Sdk.WheelTuningMenu.BRF;
							advancedModeTuningSettings.FUL = m_deviceWheelBase.Sdk.WheelTuningMenu.FUL;
							advancedModeTuningSettings.FFB = m_deviceWheelBase.Sdk.WheelTuningMenu.FFB;
							advancedModeTuningSettings.FFBMin = m_deviceWheelBase.Sdk.WheelTuningMenu.FFBMin;
							advancedModeTuningSettings.IsFFBVisible = true;
							advancedModeTuningSettings.NDP = m_deviceWheelBase.Sdk.WheelTuningMenu.NDP;
							advancedModeTuningSettings.DPR = m_deviceWheelBase.Sdk.WheelTuningMenu.DPR;
							advancedModeTuningSettings.FEI = m_deviceWheelBase.Sdk.WheelTuningMenu.FEI;
							advancedModeTuningSettings.FFS = m_deviceWheelBase.Sdk.WheelTuningMenu.FFS;
							advancedModeTuningSettings.FFSUI = m_deviceWheelBase.Sdk.WheelTuningMenu.FFSUI;
							advancedModeTuningSettings.FOR = m_deviceWheelBase.Sdk.WheelTuningMenu.FOR;
							advancedModeTuningSettings.INT = m_deviceWheelBase.Sdk.WheelTuningMenu.INT;
							advancedModeTuningSettings.NIN = m_deviceWheelBase.Sdk.WheelTuningMenu.NIN;
							advancedModeTuningSettings.NDPMin = m_deviceWheelBase.Sdk.WheelTuningMenu.NDPMin;
							advancedModeTuningSettings.SPR = m_deviceWheelBase.Sdk.WheelTuningMenu.SPR;
							advancedModeTuningSettings.NFR = m_deviceWheelBase.Sdk.WheelTuningMenu.NFR;
							advancedModeTuningSettings.DRI = m_deviceWheelBase.Sdk.WheelTuningMenu.DRI;
							advancedModeTuningSettings.DRIMax = m_deviceWheelBase.Sdk.WheelTuningMenu.DRIMax;
							advancedModeTuningSettings.HasWheelBaseTuningMenu = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
							advancedModeTuningSettings.CPC = m_deviceWheelBase.Sdk.WheelTuningMenu.CPC;
							advancedModeTuningSettings.BPC = m_deviceWheelBase.Sdk.WheelTuningMenu.BPC;
							advancedModeTuningSettings.TPC = m_deviceWheelBase.Sdk.WheelTuningMenu.TPC;
							if (m_deviceWheelBase.Sdk.UIElementsProperties != null)
							{
								advancedModeTuningSettings.IsDRIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIEnabled;
								advancedModeTuningSettings.IsDRIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIVisible;
								advancedModeTuningSettings.IsSENEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSENEnabled;
								advancedModeTuningSettings.IsSENVisible = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
								advancedModeTuningSettings.IsNFRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNFRVisible;
								advancedModeTuningSettings.IsFFBEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFBEnabled;
								advancedModeTuningSettings.IsFULEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULEnabled;
								advancedModeTuningSettings.IsFULVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULVisible;
								advancedModeTuningSettings.IsNDPEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPEnabled;
								advancedModeTuningSettings.IsNDPVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPVisible;
								advancedModeTuningSettings.IsNINVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNINVisible;
								advancedModeTuningSettings.IsNINEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNINEnabled;
								advancedModeTuningSettings.IsTestBaseRevLedVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsTestBaseRevLedVisible;
								advancedModeTuningSettings.IsCalMotorSensorVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsCalMotorSensorVisible;
								advancedModeTuningSettings.IsMaxTorqueVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsMaxTorqueVisible;
								advancedModeTuningSettings.IsFFSVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSVisible;
								advancedModeTuningSettings.IsFFSEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSEnabled;
								advancedModeTuningSettings.IsNFREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNFREnabled;
								advancedModeTuningSettings.IsINTEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsINTEnabled;
								advancedModeTuningSettings.IsINTVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsINTVisible;
								advancedModeTuningSettings.IsFEIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFEIEnabled;
								advancedModeTuningSettings.IsFEIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFEIVisible;
								advancedModeTuningSettings.IsFOREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFOREnabled;
								advancedModeTuningSettings.IsFORVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFORVisible;
								advancedModeTuningSettings.IsSPREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSPREnabled;
								advancedModeTuningSettings.IsSPRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsSPRVisible;
								advancedModeTuningSettings.IsDPREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDPREnabled;
								advancedModeTuningSettings.IsDPRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDPRVisible;
							}
						}
						// These are fixed ranges and steps: DPR, FOR and SPR run 0–120 in steps of
						// 10, FEI runs 0–100 in steps of 10, and INT runs 0–20.
						advancedModeTuningSettings.DPRMin = 0;
						advancedModeTuningSettings.DPRMax = 120;
						advancedModeTuningSettings.DPRTickerFrequency = 10;
						advancedModeTuningSettings.FEIMin = 0;
						advancedModeTuningSettings.FEIMax = 100;
						advancedModeTuningSettings.FEITickerFrequency = 10;
						advancedModeTuningSettings.FORMin = 0;
						advancedModeTuningSettings.FORMax = 120;
						advancedModeTuningSettings.FORTickerFrequency = 10;
						advancedModeTuningSettings.INTMin = 0;
						advancedModeTuningSettings.INTMax = 20;
						advancedModeTuningSettings.INTTickerFrequency = 1;
						advancedModeTuningSettings.NINMin = 0;
						advancedModeTuningSettings.NINMax = 100;
						advancedModeTuningSettings.NINTickerFrequency = 1;
						advancedModeTuningSettings.NDPMax = 100;
						advancedModeTuningSettings.NDPTickerFrequency = 1;
						advancedModeTuningSettings.SPRMin = 0;
						advancedModeTuningSettings.SPRMax = 120;
						advancedModeTuningSettings.SPRTickerFrequency = 10;
						advancedModeTuningSettings.NFRMin = 0;
						advancedModeTuningSettings.NFRMax = 100;
						advancedModeTuningSettings.NFRTickerFrequency = 1;
						advancedModeTuningSettings.DRITickerFrequency = 1;
						advancedModeTuningSettings.DRIMin = -5;
						advancedModeTuningSettings.FFBTickerFrequency = 1;
						advancedModeTuningSettings.FFBMax = 100;
						advancedModeTuningSettings.FULMin = 0;
						advancedModeTuningSettings.FULMax = 100;
						advancedModeTuningSettings.FULTickerFrequency = 1;
						advancedModeTuningSettings.BRFMin = 0;
						advancedModeTuningSettings.BRFMax = 100;
						advancedModeTuningSettings.BRFTickerFrequency = 1;
						advancedModeTuningSettings.CPCMin = 0;
						advancedModeTuningSettings.CPCMax = 100;
						advancedModeTuningSettings.CPCTickerFrequency = 1;
						advancedModeTuningSettings.BPCMin = 0;
						advancedModeTuningSettings.BPCMax = 100;
						advancedModeTuningSettings.BPCTickerFrequency = 1;
						advancedModeTuningSettings.TPCMin = 0;
						advancedModeTuningSettings.TPCMax = 100;
						advancedModeTuningSettings.TPCTickerFrequency = 1;
						newTunningSettings.AdvancedTuningSettings.Add(advancedModeTuningSettings);
					}
					bool calibrationError = false;
					var calibrationSettings = GetCalibrationAngle(m_deviceWheelBase, ref calibrationError, false);
					currentTunningSettings = newTunningSettings;
					newTunningSettings.CalibrationSettings = calibrationSettings;
					jalnerioDeviceModel.BaseWheelData = newTunningSettings;
					// First publish: tuning with false, then the torque model through
					// MaxTorqueEvent, before the wheel data is refreshed.
					PublishTuningSettingModel(newTunningSettings, jalnerioDeviceModel.DeviceData.BaseTypeID, false);
					var maxTorqueModel = new MaxTorqueModel();
					maxTorqueModel.CurrentMaxTorque = m_deviceWheelBase.Sdk.CurrentMaxTorque;
					maxTorqueModel.IsHighTorqueMode = IsHighTorqueMode();
					PublishMaxTorqueModel(maxTorqueModel);
					UpdateWheelData(ref hasDeviceError, true);
					// Only when the current page equals the lowercase SteeringWheel page name is
					// the wheel model rebuilt and its base data published. Other pages skip this
					// rebuild.
					var currentPage = Settings.CurrentPage;
					if (currentPage == JalnerioMain.CurrentPage.SteeringWheel.ToString().ToLower())
					{
						jalnerioDeviceModel.SteeringWheel = SteeringWheelAdapter.PopulateSteeringWheelData(m_deviceWheelBase);
						PublishSteeringWheelBaseData(jalnerioDeviceModel.SteeringWheel.steeringWheelBaseData);
					}
					// The event is raised with true, and the log line is written only when there
					// is a subscriber.
					var handler = TuningSettingUpdatedEvent;
					if (handler != null)
					{
						handler(this, true);
						LogHelper.LogHelper.Instance.LogAsync("DalviDex: Tuning Settings Updated Event Published..", false);
					}
					// Second publish, using !IsUpdateFromMobile. For a desktop update the flag is
					// true, so the torque model also reaches MobileMaxTorqueEvent. For a mobile
					// update it goes to MaxTorqueEvent again.
					PublishTuningSettingModel(newTunningSettings, jalnerioDeviceModel.DeviceData.BaseTypeID, !IsUpdateFromMobile);
					PublishMaxTorqueModel(maxTorqueModel, !IsUpdateFromMobile);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged as errors and not rethrown, so the caller gets no signal
				// that the update failed.
				LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdateTuningIndexValue: " + ex.ToString() + ex.InnerException?.ToString(), true);
			}
		}
	}
}
