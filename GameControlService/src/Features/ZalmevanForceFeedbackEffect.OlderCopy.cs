/*
 * Keeps four unmanaged buffers for native force-feedback calls, allocated once in Initialize and
 * reused by every create call. Each create method fills a managed struct, copies it into its own
 * fixed buffer and returns that same pointer. A second call to the same method therefore
 * overwrites what the first returned. Call Initialize before any create method and Uninitialize
 * once when finished.
 */
using System;
using System.Runtime.InteropServices;

namespace GameControlService.Features
{
    public class ZalmevanForceFeedbackEffect
    {
        private IntPtr m_IntPtrEnvelope;
        private IntPtr m_IntPtrConditional;
        private IntPtr m_IntPtrEffectInfo;
        private IntPtr m_IntPtrEffectHandle;

        public bool Initialize()
        {
            m_IntPtrConditional = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FFB_CONDITIONAL)));
            m_IntPtrEnvelope    = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FFB_ENVELOPE)));
            m_IntPtrEffectInfo  = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GameControlDll.FFB_EFFECT)));
            // A raw 4-byte block that holds an effect handle value; AllocHGlobal does not zero it.
            m_IntPtrEffectHandle = Marshal.AllocHGlobal((int)4);
            
            return true;
        }//Initialize

        /// <summary>
        /// The fields are not reset, so the properties still return the freed addresses afterwards.
        /// </summary>
        public void Uninitialize()
        {
            Marshal.FreeHGlobal(m_IntPtrConditional);
            Marshal.FreeHGlobal(m_IntPtrEnvelope);
            Marshal.FreeHGlobal(m_IntPtrEffectInfo);
            Marshal.FreeHGlobal(m_IntPtrEffectHandle);
        }//Uninitialize  

      

        /// <summary>
        /// The envelope and type-specific pointers are stored as addresses, not copies, so the
        /// buffers they point to, such as Conditional, must keep valid contents for as long as
        /// native code uses this effect.
        /// </summary>
        public IntPtr EffectInfoCreate(UInt32 dwDuration, UInt32 dwStartDelay, UInt32 dwGain,
                                       IntPtr IntPtrEnvelope,
                                       UInt32 dwDirType, Int32 lDirection0, Int32 lDirection1,
                                       IntPtr pTypeSpecificParams, UInt32 TypeSpecificParamsSize)
        {
            GameControlDll.FFB_EFFECT FfbEffect = new GameControlDll.FFB_EFFECT();
            FfbEffect.dwDuration = dwDuration;
            FfbEffect.dwStartDelay = dwStartDelay;
            FfbEffect.dwGain = dwGain;
            FfbEffect.pEnvelope = IntPtrEnvelope;
            FfbEffect.dwDirType = dwDirType;
            FfbEffect.lDirection0 = lDirection0;
            FfbEffect.lDirection1 = lDirection1;
            FfbEffect.pTypeSpecificParams = pTypeSpecificParams;
            FfbEffect.TypeSpecificParamsSize = TypeSpecificParamsSize;
            
            // Writes into the shared effect buffer; the returned pointer is always
            // m_IntPtrEffectInfo.
            Marshal.StructureToPtr(FfbEffect, m_IntPtrEffectInfo, true);

            return m_IntPtrEffectInfo;
        }//EffectInfoCreate
        
        /// <summary>
        /// Example: ConditionalCreate(0, k, k, s, s, 0) fills the single conditional buffer, which
        /// is usually passed on to EffectInfoCreate as pTypeSpecificParams.
        /// </summary>
        public IntPtr ConditionalCreate(Int32 lOffset,
                                        Int32 lPositiveCoefficient, Int32 lNegativeCoefficient, 
                                        UInt32 dwPositiveSaturation, UInt32 dwNegativeSaturation, 
                                        Int32 lDeadBand)
        {
            GameControlDll.FFB_CONDITIONAL FfbConditional = new GameControlDll.FFB_CONDITIONAL();
            FfbConditional.lOffset              = lOffset;
            FfbConditional.lPositiveCoefficient = lPositiveCoefficient;
            FfbConditional.lNegativeCoefficient = lNegativeCoefficient;
            FfbConditional.dwPositiveSaturation = dwPositiveSaturation;
            FfbConditional.dwNegativeSaturation = dwNegativeSaturation;
            FfbConditional.lDeadBand            = lDeadBand;

            Marshal.StructureToPtr(FfbConditional, m_IntPtrConditional,  true);

            return m_IntPtrConditional;
        }//ConditionalCreate

        /// <summary>
        /// Returns m_IntPtrEnvelope each time, so callers pass this pointer to EffectInfoCreate
        /// after filling it.
        /// </summary>
        public IntPtr EnvelopeCreate( UInt32 dwAttackLevel, UInt32 dwAttackTime, UInt32 dwFadeLevel, UInt32 dwFadeTime)
        {
            GameControlDll.FFB_ENVELOPE FfbEnvelope = new GameControlDll.FFB_ENVELOPE();
            FfbEnvelope.dwAttackLevel = dwAttackLevel;
            FfbEnvelope.dwAttackTime = dwAttackTime;
            FfbEnvelope.dwFadeLevel = dwFadeLevel;
            FfbEnvelope.dwFadeTime = dwFadeTime;
           
            Marshal.StructureToPtr(FfbEnvelope, m_IntPtrEnvelope, true);

            return m_IntPtrEnvelope;
        }//EnvelopeCreate

        public IntPtr Envelope
        {
            get { return m_IntPtrEnvelope; }
        }

        public IntPtr Conditional
        {
            get { return m_IntPtrConditional; }
        }

        public IntPtr EffectInfo
        {
            get { return m_IntPtrEffectInfo; }
        }

        public IntPtr EffectHandle
        {
            get { return m_IntPtrEffectHandle; }
            // Uninitialize frees whatever pointer this holds at that time.
            set { m_IntPtrEffectHandle = value; }
        }
    }
}
