/*
 * Wraps the native Itm* calls of GameControlDll for one wheel's ItmInterface, and adds a
 * per-parameter send throttle. DeviceWheelAndCallbacksSet stores the wheel, initializes the native
 * side with three page-set callbacks and subscribes two change callbacks. It must run before the
 * other methods, which return false (or -1 from PageAnalysisGet) without touching native code
 * while the wheel is null or its ItmInterface is IntPtr.Zero. ParameterSet is the only method with
 * its own state: m_TimeTable keeps the last accepted timestamp per parameter id and drops calls
 * that arrive inside the caller's allowed interval. ParameterSet and UnitSet forward a
 * bSubmitImmediately flag, next to separate ParameterSubmitAll and UnitSubmitAll calls.
 */
using System;
using System.Collections.Generic;
using DalviDex;
using static GameControlService.GameControlDll;
using ERROR = GameControlService.GameControlDll.ERROR;
using System.Runtime.InteropServices;

namespace GameControlService.Features
{
    public class ZalmevanITM
    {
        private ZalmevanDeviceWheel m_DeviceWheel;
        /// <summary>
        /// Holds the last accepted TimeStamp per parameter id and is read and written only by
        /// ParameterSet. DateTime.MinValue means no value has been accepted yet for that id.
        /// </summary>
        Dictionary<int, DateTime> m_TimeTable = new Dictionary<int, DateTime> { };

        /// <summary>
        /// Preloads ids 0 to 84, 501 to 536, 1001 to 1008 and 65535 with DateTime.MinValue. When
        /// throttling applies, ParameterSet reads m_TimeTable[paramId] through the Dictionary
        /// indexer, which throws KeyNotFoundException for an id not in this list. The exception is
        /// an id already added by an earlier accepted call made with ElapsedTimeAllowed 0 and a
        /// real TimeStamp.
        /// </summary>
        public ZalmevanITM()
        {
            m_TimeTable[0]      = DateTime.MinValue;
            m_TimeTable[1]      = DateTime.MinValue;
            m_TimeTable[2]      = DateTime.MinValue;
            m_TimeTable[3]      = DateTime.MinValue;
            m_TimeTable[4]      = DateTime.MinValue;
            m_TimeTable[5]      = DateTime.MinValue;
            m_TimeTable[6]      = DateTime.MinValue;
            m_TimeTable[7]      = DateTime.MinValue;
            m_TimeTable[8]      = DateTime.MinValue;
            m_TimeTable[9]      = DateTime.MinValue;
            m_TimeTable[10]     = DateTime.MinValue;
            m_TimeTable[11]     = DateTime.MinValue;
            m_TimeTable[12]     = DateTime.MinValue;
            m_TimeTable[13]     = DateTime.MinValue;
            m_TimeTable[14]     = DateTime.MinValue;
            m_TimeTable[15]     = DateTime.MinValue;
            m_TimeTable[16]     = DateTime.MinValue;
            m_TimeTable[17]     = DateTime.MinValue;
            m_TimeTable[18]     = DateTime.MinValue;
            m_TimeTable[19]     = DateTime.MinValue;
            m_TimeTable[20]     = DateTime.MinValue;
            m_TimeTable[21]     = DateTime.MinValue;
            m_TimeTable[22]     = DateTime.MinValue;
            m_TimeTable[23]     = DateTime.MinValue;
            m_TimeTable[24]     = DateTime.MinValue;
            m_TimeTable[25]     = DateTime.MinValue;
            m_TimeTable[26]     = DateTime.MinValue;
            m_TimeTable[27]     = DateTime.MinValue;
            m_TimeTable[28]     = DateTime.MinValue;
            m_TimeTable[29]     = DateTime.MinValue;
            m_TimeTable[30]     = DateTime.MinValue;
            m_TimeTable[31]     = DateTime.MinValue;
            m_TimeTable[32]     = DateTime.MinValue;
            m_TimeTable[33]     = DateTime.MinValue;
            m_TimeTable[34]     = DateTime.MinValue;
            m_TimeTable[35]     = DateTime.MinValue;
            m_TimeTable[36]     = DateTime.MinValue;
            m_TimeTable[37]     = DateTime.MinValue;
            m_TimeTable[38]     = DateTime.MinValue;
            m_TimeTable[39]     = DateTime.MinValue;
            m_TimeTable[40]     = DateTime.MinValue;
            m_TimeTable[41]     = DateTime.MinValue;
            m_TimeTable[42]     = DateTime.MinValue;
            m_TimeTable[43]     = DateTime.MinValue;
            m_TimeTable[44]     = DateTime.MinValue;
            m_TimeTable[45]     = DateTime.MinValue;
            m_TimeTable[46]     = DateTime.MinValue;
            m_TimeTable[47]     = DateTime.MinValue;
            m_TimeTable[48]     = DateTime.MinValue;
            m_TimeTable[49]     = DateTime.MinValue;
            m_TimeTable[50]     = DateTime.MinValue;
            m_TimeTable[51]     = DateTime.MinValue;
            m_TimeTable[52]     = DateTime.MinValue;
            m_TimeTable[53]     = DateTime.MinValue;
            m_TimeTable[54]     = DateTime.MinValue;
            m_TimeTable[55]     = DateTime.MinValue;
            m_TimeTable[56]     = DateTime.MinValue;
            m_TimeTable[57]     = DateTime.MinValue;
            m_TimeTable[58]     = DateTime.MinValue;
            m_TimeTable[59]     = DateTime.MinValue;
            m_TimeTable[60]     = DateTime.MinValue;
            m_TimeTable[61]     = DateTime.MinValue;
            m_TimeTable[62]     = DateTime.MinValue;
            m_TimeTable[63]     = DateTime.MinValue;
            m_TimeTable[64]     = DateTime.MinValue;
            m_TimeTable[65]     = DateTime.MinValue;
            m_TimeTable[66]     = DateTime.MinValue;
            m_TimeTable[67]     = DateTime.MinValue;
            m_TimeTable[68]     = DateTime.MinValue;
            m_TimeTable[69]     = DateTime.MinValue;
            m_TimeTable[70]     = DateTime.MinValue;
            m_TimeTable[71]     = DateTime.MinValue;
            m_TimeTable[72]     = DateTime.MinValue;
            m_TimeTable[73]     = DateTime.MinValue;
            m_TimeTable[74]     = DateTime.MinValue;
            m_TimeTable[75]     = DateTime.MinValue;
            m_TimeTable[76]     = DateTime.MinValue;
            m_TimeTable[77]     = DateTime.MinValue;
            m_TimeTable[78]     = DateTime.MinValue;
            m_TimeTable[79]     = DateTime.MinValue;
            m_TimeTable[80]     = DateTime.MinValue;
            m_TimeTable[81]     = DateTime.MinValue;
            m_TimeTable[82]     = DateTime.MinValue;
            m_TimeTable[83]     = DateTime.MinValue;
            m_TimeTable[84]     = DateTime.MinValue;
            m_TimeTable[501]    = DateTime.MinValue;
            m_TimeTable[502]    = DateTime.MinValue;
            m_TimeTable[503]    = DateTime.MinValue;
            m_TimeTable[504]    = DateTime.MinValue;
            m_TimeTable[505]    = DateTime.MinValue;
            m_TimeTable[506]    = DateTime.MinValue;
            m_TimeTable[507]    = DateTime.MinValue;
            m_TimeTable[508]    = DateTime.MinValue;
            m_TimeTable[509]    = DateTime.MinValue;
            m_TimeTable[510]    = DateTime.MinValue;
            m_TimeTable[511]    = DateTime.MinValue;
            m_TimeTable[512]    = DateTime.MinValue;
            m_TimeTable[513]    = DateTime.MinValue;
            m_TimeTable[514]    = DateTime.MinValue;
            m_TimeTable[515]    = DateTime.MinValue;
            m_TimeTable[516]    = DateTime.MinValue;
            m_TimeTable[517]    = DateTime.MinValue;
            m_TimeTable[518]    = DateTime.MinValue;
            m_TimeTable[519]    = DateTime.MinValue;
            m_TimeTable[520]    = DateTime.MinValue;
            m_TimeTable[521]    = DateTime.MinValue;
            m_TimeTable[522]    = DateTime.MinValue;
            m_TimeTable[523]    = DateTime.MinValue;
            m_TimeTable[524]    = DateTime.MinValue;
            m_TimeTable[525]    = DateTime.MinValue;
            m_TimeTable[526]    = DateTime.MinValue;
            m_TimeTable[527]    = DateTime.MinValue;
            m_TimeTable[528]    = DateTime.MinValue;
            m_TimeTable[529]    = DateTime.MinValue;
            m_TimeTable[530]    = DateTime.MinValue;
            m_TimeTable[531]    = DateTime.MinValue;
            m_TimeTable[532]    = DateTime.MinValue;
            m_TimeTable[533]    = DateTime.MinValue;
            m_TimeTable[534]    = DateTime.MinValue;
            m_TimeTable[535]    = DateTime.MinValue;
            m_TimeTable[536]    = DateTime.MinValue;
            m_TimeTable[1001]   = DateTime.MinValue;
            m_TimeTable[1002]   = DateTime.MinValue;
            m_TimeTable[1003]   = DateTime.MinValue;
            m_TimeTable[1004]   = DateTime.MinValue;
            m_TimeTable[1005]   = DateTime.MinValue;
            m_TimeTable[1006]   = DateTime.MinValue;
            m_TimeTable[1007]   = DateTime.MinValue;
            m_TimeTable[1008]   = DateTime.MinValue;
            m_TimeTable[65535]  = DateTime.MinValue;
        }

        public void DeviceWheelAndCallbacksSet( ZalmevanDeviceWheel DeviceWheel, 
                                                CallbackItmPageSet  CbWbPageSet,
                                                CallbackItmPageSet  CbSwPageSet,
                                                CallbackItmPageSet  CbBMEPageSet,
                                                CallbackItmPageChanged cfnItmPageChanged,
                                                CallbackAnalysisPageChanged cfnAnalysisPageChanged
                                                )
        {
            // The wheel is stored before the null test, so passing null both clears it and resets
            // the native side with a zero interface and null page-set callbacks. The two change
            // callbacks are not subscribed in that case.
            m_DeviceWheel = DeviceWheel;
            if (null == DeviceWheel)
            {
                ItmInitialize(IntPtr.Zero, null, null, null);
                return;
            }

            // Unlike the other methods, this does not test ItmInterface for IntPtr.Zero, and the
            // results of both subscribe calls are ignored. ItmPageChangeEventSubscribe and
            // AnalysisPageChangeEventSubscribe repeat the subscriptions and return the outcome.
            ItmInitialize(m_DeviceWheel.ItmInterface, CbWbPageSet, CbSwPageSet, CbBMEPageSet);
            ItmParamsChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnItmPageChanged);
            ItmAnalysisPageChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnAnalysisPageChanged);
        }

#region Public Load/Enable/InAppStatus functions
        /// <summary>
        /// Returns the ItmEnable result directly. False covers both a missing wheel or interface
        /// and a native failure, and callers cannot tell these apart.
        /// </summary>
        public bool Enable(bool bEnable)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }
            
            if (!ItmEnable(m_DeviceWheel.ItmInterface, bEnable))
            {
                return false;
            }

            return true;
        }
#endregion


#region ItmPageChange / AnalysisPageChange event subscribe / unscribe
        /// <summary>
        /// Makes the same subscription that DeviceWheelAndCallbacksSet makes, but reports the
        /// result. It returns false when the guard fails or the native subscribe returns false.
        /// </summary>
        public bool ItmPageChangeEventSubscribe(CallbackItmPageChanged cfnItmPageChanged)
        {
            if (    null == m_DeviceWheel
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if (!ItmParamsChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnItmPageChanged))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counterpart of ItmPageChangeEventSubscribe for the analysis-page callback, with the same
        /// guard and result rules.
        /// </summary>
        public bool AnalysisPageChangeEventSubscribe(CallbackAnalysisPageChanged cfnAnalysisPageChanged)
        {
            if   (  null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if(!ItmAnalysisPageChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnAnalysisPageChanged))
            {
                return false;
            }

            return true;
        }
#endregion
        

#region ItmSubscribedParamsGet
        public bool SubscribedParamsGet(ref ITM_SUBSCRIBED_DATA SubscribeData)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            // The struct is marshalled into an unmanaged buffer of its own size and handed to
            // ItmSubscribedParamsGet. On success the buffer is read back into SubscribeData with
            // PtrToStructure.
            var Buff = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ITM_SUBSCRIBED_DATA)));
            Marshal.StructureToPtr(SubscribeData, Buff, true);
            if (!ItmSubscribedParamsGet(m_DeviceWheel.ItmInterface, Buff, 16))
            {
                // The buffer is freed on the failure path too, before returning false.
                Marshal.FreeHGlobal(Buff);
                return false;
            }

            Marshal.PtrToStructure(Buff, SubscribeData);
            Marshal.FreeHGlobal(Buff);
            Buff = IntPtr.Zero;

            return true;
        }
#endregion
        

#region ItmParameterSet
        /// <summary>
        /// Sends one parameter value, optionally throttled per paramId. A TimeStamp of
        /// DateTime.MaxValue turns off both the interval check and the recording of a timestamp. An
        /// ElapsedTimeAllowed of 0 turns off only the check, so the timestamp is still stored.
        /// </summary>
        public bool ParameterSet(int paramId, float value, System.DateTime TimeStamp, double ElapsedTimeAllowed, bool bSubmitImmediately = false)
        {
            if  (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }
            
            // Throttling applies only when TimeStamp is a real time and ElapsedTimeAllowed is
            // non-zero.
            if  (!((TimeStamp == System.DateTime.MaxValue)||(ElapsedTimeAllowed == 0)))
            {
                // Drops the call when a previous stamp exists and is at most ElapsedTimeAllowed
                // milliseconds old. Example: with a previous stamp of 10:00:00.000 and
                // ElapsedTimeAllowed 100, a call stamped 10:00:00.050 gives 50 <= 100 and returns
                // false without reaching the device, while one stamped 10:00:00.150 gives 150 and
                // is sent. A MinValue entry lets the first call through. A TimeStamp earlier than
                // the stored one gives a negative difference and is also dropped.
                if ((TimeStamp.Subtract(m_TimeTable[paramId]).TotalMilliseconds <= ElapsedTimeAllowed) && (m_TimeTable[paramId] != System.DateTime.MinValue))                
                {
                    return false;
                }
            }

            // Only a native success goes on to record the stamp, so a failed send does not start a
            // new throttle interval.
            if (!ItmParameterSet(m_DeviceWheel.ItmInterface, paramId, value, bSubmitImmediately))
            {
                return false;
            }

            if (TimeStamp != System.DateTime.MaxValue)
            {
                // Assigning through the indexer also adds paramId when it is not yet a key.
                m_TimeTable[paramId] = TimeStamp;
            }

            return true;
        }

        //ItmParameterSubmitAll
        public bool ParameterSubmitAll()
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if(!ItmParameterSubmitAll(m_DeviceWheel.ItmInterface))
            {
                return false;
            }

            return true;
        }
#endregion

#region ItmUnitSet
        /// <summary>
        /// Forwards paramId, unit and value to ItmUnitSet. Value defaults to 0 and
        /// bSubmitImmediately to false, and none of the values is range-checked here.
        /// </summary>
        public bool UnitSet(int paramId, int unit, int value = 0, bool bSubmitImmediately = false)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if (!ItmUnitSet(m_DeviceWheel.ItmInterface, paramId, unit, value, bSubmitImmediately))
            {
                return false;
            }

            return true;
        }
#endregion

#region ItmUnitSubmitAll
        /// <summary>
        /// Guarded pass-through to ItmUnitSubmitAll that returns its result.
        /// </summary>
        public bool UnitSubmitAll()
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if(!ItmUnitSubmitAll(m_DeviceWheel.ItmInterface))
            {
                return false;
            }

            return true;
        }
#endregion

#region ItmPageSetStart/Stop
        /// <summary>
        /// The guard requires ItmInterface, but ItmPageSetStart itself is addressed by
        /// IdDisplayDevice, not by the interface pointer. Duration defaults to 0 and is forwarded
        /// as given.
        /// </summary>
        public bool PageSetStart(int IdDisplayDevice, int Index, int Duration = 0)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if (!ItmPageSetStart(IdDisplayDevice, Index, Duration))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like PageSetStart, the native stop call addresses the display by id only.
        /// </summary>
        public bool PageSetStop(int IdDisplayDevice)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if (!ItmPageSetStop(IdDisplayDevice))
            {
                return false;
            }

            return true;
        }
#endregion

#region ItmPageFavoriteSet
        public bool PageFavoriteSet(int IdDisplayDevice, int DefaultPage, int Duration)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            // Returns true once the guard passes, because the outcome of ItmPageFavoriteSet is not
            // checked.
            ItmPageFavoriteSet(IdDisplayDevice, DefaultPage, Duration);

            return true;
        }
#endregion

#region ItmPageAnalysisSet/Get
        public bool PageAnalysisSet(int page)
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            if (!ItmPageAnalysisSet(m_DeviceWheel.ItmInterface, page))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A return of -1 means the guard failed and the native call was not made; otherwise the
        /// native value is passed through unchanged.
        /// </summary>
        public int PageAnalysisGet()
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return -1;                  
            }

            return (ItmPageAnalysisGet(m_DeviceWheel.ItmInterface));
        }
#endregion

        public bool DisplayReset()
        {
            if (    null == m_DeviceWheel 
                ||  IntPtr.Zero == m_DeviceWheel.ItmInterface
            )
            {
                return false;                  
            }

            // As with PageFavoriteSet, true only means the guard passed; the outcome of
            // ItmDisplayReset is not checked.
            ItmDisplayReset(m_DeviceWheel.ItmInterface);

            return true;
        }
    };
};
