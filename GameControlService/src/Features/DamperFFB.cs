/*
 * Drives a damper force-feedback effect on the wheel through native GameControlDll calls.
 * DeviceAdapterFFB builds the effect description in unmanaged memory with PtrHelper and downloads
 * it. The first successful download starts the effect, and later downloads only update it. It also
 * keeps the effect handle that the status, start, stop and destroy calls then use.
 * NoDeviceAdapterFFB stands in when no device is present and reports every call as failed.
 */
using System;
using System.Runtime.InteropServices;
using GameControlService.Features;
using static GameControlService.GameControlDll;

namespace GameControlService.Features
{
	/// <summary>
	/// Returns false everywhere, so a worker that holds it skips all damping work.
	/// </summary>
	public class NoDeviceAdapterFFB : IDeviceAdapterFFB
	{
		public bool IsAvailable() 
		{
			return false;
		}

		public bool SetDampingEffect(int DampingStrength)
		{
			return false;
		}

		public bool StopDampingEffect()
		{
			return false;
		}

	}

	public class DeviceAdapterFFB : IDeviceAdapterFFB
	{
		bool _IsStarted = false;
		UInt32 _EffectHandle = 0;
		IntPtr _FFBInterface = IntPtr.Zero;
		IntPtr _pEffectHandle = IntPtr.Zero;
		/// <summary>
		/// -1 matches no strength, so the first SetDampingEffect call always reaches the driver.
		/// </summary>
		int _CurrentDampeningEffect = -1;

		public DeviceAdapterFFB(IntPtr FFBInterface)
		{
			_FFBInterface = FFBInterface;
			// Four bytes for the effect handle that the driver writes back. Only Dispose releases
			// them.
			_pEffectHandle = Marshal.AllocHGlobal(4);
		}

		protected virtual void Dispose()
		{
			try
			{
				Marshal.FreeHGlobal(_pEffectHandle);
			}
			catch (Exception)
			{

			}
		}

		public bool IsAvailable()
		{
			return true;
		}

		public bool SetDampingEffect(int NewDampingStrenght)
		{
			// Repeating the same strength returns true without a driver call, so callers can send
			// the same value on every tick.
			if (_CurrentDampeningEffect == NewDampingStrenght)
				return true;

			UInt32 Flag = DL_FLAG.ALLPARAMS;
			// The first successful download starts the effect. After that only its parameters are
			// updated.
			Flag |= _IsStarted ? DL_FLAG.UPDATE_ONLY : DL_FLAG.START;

			IntPtr pEnvelope = PtrHelper.IntPtrFromStruct(new FFB_ENVELOPE()
			{
				dwAttackLevel = 0,
				dwAttackTime = 0,
				dwFadeLevel = 0,
				dwFadeTime = 0,
			});
			IntPtr pCondition = PtrHelper.IntPtrFromStruct(new FFB_CONDITIONAL()
			{
				lOffset = 0,
				lPositiveCoefficient = NewDampingStrenght,
				lNegativeCoefficient = NewDampingStrenght,
				dwPositiveSaturation =  10000 * 10,// 100% Saturation,
				dwNegativeSaturation =  10000 * 10,// 100% Saturation,
				lDeadBand = 0
			});
			// The effect runs for UInt32.MaxValue duration at full gain, so it stays on until it
			// is stopped or given a new strength.
			IntPtr pEffectInfo = PtrHelper.IntPtrFromStruct(new FFB_EFFECT()
			{
				dwDuration = UInt32.MaxValue,
				dwStartDelay = 0,
				dwGain = 10000,
				pEnvelope = pEnvelope,
				dwDirType = 0x00,//---IGNORED IN DAMPER EFFECT---
				lDirection0 = 0x2328,//---IGNORED IN DAMPER EFFECT---
				lDirection1 = 0x00,//---IGNORED IN DAMPER EFFECT---
				pTypeSpecificParams = pCondition,
				TypeSpecificParamsSize = PtrHelper.SizeOf<FFB_CONDITIONAL>()
			});

			IntPtr pEffectHandle = _pEffectHandle;
			int Result = PrivateEffectDownload(FFB_EFFECT_TYPE.DAMPER, pEffectInfo, Flag, ref pEffectHandle);
			bool ReturnValue = false;

			// On failure nothing is recorded, so the next call with the same strength tries again.
			// It still uses START if the effect never started.
			if (Result == ERROR.SUCCESS)
			{
				ReturnValue = true;
				_pEffectHandle = pEffectHandle;
				_IsStarted = true;
				_CurrentDampeningEffect = NewDampingStrenght;
			}
			// The three blocks are freed whether or not the download succeeded.
			PtrHelper.FreeIntPtr(pEnvelope);
			PtrHelper.FreeIntPtr(pCondition);
			PtrHelper.FreeIntPtr(pEffectInfo);
			return ReturnValue;
		}

		public bool EffectStatus(ref UInt32 EffectStatus)
		{
			if (IntPtr.Zero == _FFBInterface)
				return false;

			int lRetVal = GameControlDll.EffectForceFeedbackStatus(_FFBInterface, _pEffectHandle, ref EffectStatus);
			if (ERROR.SUCCESS != lRetVal)
				return false;
			return true;
		}

		public bool EffectStart()
		{
			if (IntPtr.Zero == _FFBInterface)
				return false;

			int lRetVal = GameControlDll.EffectForceFeedbackStart(_FFBInterface, _pEffectHandle);
			if (ERROR.SUCCESS != lRetVal)
				return false;
			return true;
		}

		public bool StopDampingEffect()
		{
			if (IntPtr.Zero == _FFBInterface)
				return false;

			int lRetVal = GameControlDll.EffectForceFeedbackStop(_FFBInterface, _pEffectHandle);
			if (ERROR.SUCCESS != lRetVal)
				return false;
			_IsStarted = false;
			_CurrentDampeningEffect = -1;
			return true;
		}

		private int PrivateEffectDownload(UInt32 EffectId, IntPtr EffectInfo, UInt32 Flag, ref IntPtr EffectHandle)
		{
			try
			{
				// Without a native interface the driver is never called and NOT_INITIALIZED is
				// returned.
				if (IntPtr.Zero == _FFBInterface)
				{
					return ERROR.NOT_INITIALIZED;
				}
				int lRetVal = GameControlDll.EffectForceFeedbackDownload(_FFBInterface, EffectId, EffectInfo, Flag, ref EffectHandle);
				if (ERROR.SUCCESS != lRetVal)
				{
					return lRetVal;
				}
			}
			catch(Exception e)
			{
				LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ZalmevanForceFeedback::PrivateEffectDownload failed!" + e.Message.ToString());
				return Marshal.GetHRForException(e);
			}
			return ERROR.SUCCESS;
		}

		public bool EffectDestroy()
		{
			if (IntPtr.Zero == _FFBInterface)
				return false;

			int lRetVal = GameControlDll.EffectForceFeedbackDestroy(_FFBInterface, _pEffectHandle);
			if (ERROR.SUCCESS != lRetVal)
				return false;
			return true;
		}
	}

	public class PtrHelper
	{
		
		public static IntPtr IntPtrFromStruct<T>(T Data) where T : struct
		{
			 // The caller owns the returned block and must release it with FreeIntPtr.
			 IntPtr pData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
			 Marshal.StructureToPtr(Data, pData, true);
			 return pData;
		}

		public static void StructFromIntPtr<T>(IntPtr pData, ref T Data) where T : struct
		{
			Data = Marshal.PtrToStructure<T>(pData);
		}

		public static void FreeIntPtr(IntPtr pData)
		{
			Marshal.FreeHGlobal(pData);
		}

		public static UInt32 SizeOf<T>() where T : struct
		{
			return (UInt32)Marshal.SizeOf(typeof(T));
		}

	}
}
