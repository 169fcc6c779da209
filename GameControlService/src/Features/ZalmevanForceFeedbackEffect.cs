/*
 * Owns four unmanaged buffers that hold force-feedback effect data in the layout native calls
 * expect. Initialize allocates them and Uninitialize frees them, so the pointers are usable only
 * between those calls and each Initialize needs exactly one matching Uninitialize. Each Create
 * method copies a managed struct into its buffer and returns that same pointer every time, so a
 * call overwrites what the previous call wrote. The envelope and conditional pointers can be
 * passed into EffectInfoCreate, linking the three buffers.
 */
using System;
using System.Runtime.InteropServices;

using static GameControlService.GameControlDll;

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
            m_IntPtrConditional = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FFB_CONDITIONAL)));
            m_IntPtrEnvelope = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FFB_ENVELOPE)));
            m_IntPtrEffectInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FFB_EFFECT)));
            // Four bytes, room for one 32-bit value.
            m_IntPtrEffectHandle = Marshal.AllocHGlobal(4);

            // AllocHGlobal throws OutOfMemoryException instead of returning zero, so a failed
            // allocation surfaces as an exception and this result is always true.
            return true;
        }

        public void Uninitialize()
        {
            // The fields keep the freed addresses, so the getters and Create methods must not be
            // used again until Initialize runs.
            Marshal.FreeHGlobal(m_IntPtrConditional);
            Marshal.FreeHGlobal(m_IntPtrEnvelope);
            Marshal.FreeHGlobal(m_IntPtrEffectInfo);
            Marshal.FreeHGlobal(m_IntPtrEffectHandle);
        }

        public IntPtr EffectInfoCreate(
                                    uint dwDuration,
                                    uint dwStartDelay,
                                    uint dwGain,
                                    IntPtr IntPtrEnvelope,
                                    uint dwDirType,
                                    int lDirection0,
                                    int lDirection1,
                                    IntPtr pTypeSpecificParams,
                                    uint TypeSpecificParamsSize)
        {
            FFB_EFFECT NewFfbEffect = new FFB_EFFECT();

            NewFfbEffect.dwDuration = dwDuration;
            NewFfbEffect.dwStartDelay = dwStartDelay;
            NewFfbEffect.dwGain = dwGain;
            // Only the pointer is stored, so the envelope buffer must stay allocated and unchanged
            // until the effect info has been used.
            NewFfbEffect.pEnvelope = IntPtrEnvelope;
            NewFfbEffect.dwDirType = dwDirType;
            NewFfbEffect.lDirection0 = lDirection0;
            NewFfbEffect.lDirection1 = lDirection1;
            NewFfbEffect.pTypeSpecificParams = pTypeSpecificParams;
            NewFfbEffect.TypeSpecificParamsSize = TypeSpecificParamsSize;

            // Before Initialize the target field is IntPtr.Zero, so this write needs Initialize to
            // have run.
            Marshal.StructureToPtr(NewFfbEffect, m_IntPtrEffectInfo, true);
            return m_IntPtrEffectInfo;
        }

        public IntPtr ConditionalCreate(
                                    int lOffset,
                                    int lPositiveCoefficient,
                                    int lNegativeCoefficient,
                                    uint dwPositiveSaturation,
                                    uint dwNegativeSaturation,
                                    int lDeadBand)
        {
            FFB_CONDITIONAL NewFfbCondition = new FFB_CONDITIONAL();

            NewFfbCondition.lOffset = lOffset;
            NewFfbCondition.lPositiveCoefficient = lPositiveCoefficient;
            NewFfbCondition.lNegativeCoefficient = lNegativeCoefficient;
            NewFfbCondition.dwPositiveSaturation = dwPositiveSaturation;
            NewFfbCondition.dwNegativeSaturation = dwNegativeSaturation;
            NewFfbCondition.lDeadBand = lDeadBand;

            Marshal.StructureToPtr(NewFfbCondition, m_IntPtrConditional, true);
            return m_IntPtrConditional;
        }

        public IntPtr EnvelopeCreate(
                                    uint dwAttackLevel,
                                    uint dwAttackTime,
                                    uint dwFadeLevel,
                                    uint dwFadeTime)
        {
            FFB_ENVELOPE NewFfbEnvelope = new FFB_ENVELOPE();

            NewFfbEnvelope.dwAttackLevel = dwAttackLevel;
            NewFfbEnvelope.dwAttackTime = dwAttackTime;
            NewFfbEnvelope.dwFadeLevel = dwFadeLevel;
            NewFfbEnvelope.dwFadeTime = dwFadeTime;

            Marshal.StructureToPtr(NewFfbEnvelope, m_IntPtrEnvelope, true);
            return m_IntPtrEnvelope;
        }

        public IntPtr Envelope
        {
            get
            {
                return m_IntPtrEnvelope;
            }
        }

        public IntPtr Conditional
        {
            get
            {
                return m_IntPtrConditional;
            }
        }

        public IntPtr EffectInfo
        {
            get
            {
                return m_IntPtrEffectInfo;
            }
        }
        /// <summary>
        /// The only property with a setter; Uninitialize frees whatever pointer it holds at that
        /// time, so an assigned value has to come from AllocHGlobal.
        /// </summary>
        public IntPtr EffectHandle
        {
            get
            {
                return m_IntPtrEffectHandle;
            }
            set
            {
                m_IntPtrEffectHandle = value;
            }
        }

    }
}
