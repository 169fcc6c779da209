/*
 * Holds three test options exposed through property-change notifications, and plays recorded
 * effects on the wheel through FSUtilCplFFBTests using the two command interfaces of the
 * FSDeviceSdk passed in. PlayEffects works as a toggle: while any effect is playing it stops both
 * kinds and returns, and otherwise it starts the effects chosen by the options. All start and stop
 * calls run under one lock. Once StopEffectsForDeviceRelease has run, this instance never starts
 * playback again.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalviDex;
public class FSForceFeedbackTest : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    readonly FSDeviceSdk Sdk;
    bool m_FFBOnlyForce;
    bool m_FFEngineVibration;
    bool m_FFRoadTexture;
    public System.Windows.Input.ICommand CmdFFBEffectEnable { get; private set; }
    public System.Windows.Input.ICommand CmdFFEffectEnable { get; private set; }
    void CommandRelaySet()
    {
    }
    void PrivateFFBEffectEnable(object Index)
    {
    }
    void PrivateFFEffectEnable(object Index)
    {
    }
    /// <summary>
    /// Serializes starting and stopping, so a release cannot interleave with a start.
    /// </summary>
    readonly object m_EffectLifetimeSync = new();
    private bool m_AcceptsPlayback = true;

    public bool FFBOnlyForce
    {
        get => m_FFBOnlyForce;
        set
        {
            m_FFBOnlyForce = value;
            NotifyPropertyChanged(nameof(FFBOnlyForce));
        }
    }
    public bool FFEngineVibration
    {
        get => m_FFEngineVibration;
        set
        {
            m_FFEngineVibration = value;
            NotifyPropertyChanged(nameof(FFEngineVibration));
        }
    }
    public bool FFRoadTexture
    {
        get => m_FFRoadTexture;
        set
        {
            m_FFRoadTexture = value;
            NotifyPropertyChanged(nameof(FFRoadTexture));
        }
    }
    public FSForceFeedbackTest(FSDeviceSdk DevSdk)
    {
        Sdk = DevSdk;
        CommandRelaySet();
        m_FFBOnlyForce = false;
        m_FFEngineVibration = false;
        m_FFRoadTexture = false;
    }
    public void StopEffects()
    {
        lock (m_EffectLifetimeSync)
        {
            FSUtilCplFFBTests.StopPlayForceFeedback();
            FSUtilCplFFBTests.StopPlayFullForce();
        }
    }

    // Device-local bounded-wait variant of StopEffects. Disables new playback first,
    // then requests worker shutdown and waits only for that request/device-local worker.
    internal bool StopEffectsForDeviceRelease(TimeSpan timeout)
    {
        lock (m_EffectLifetimeSync)
        {
            // This is cleared before the stop, so a PlayEffects call waiting on the lock returns
            // without starting anything; nothing in this class sets it back to true.
            m_AcceptsPlayback = false;
            FSUtilCplFFBTests.StopPlayForceFeedback();
            return FSUtilCplFFBTests.StopPlayFullForceAndWait(timeout);
        }
    }
    public void PlayEffects()
    {
        lock (m_EffectLifetimeSync)
        {
            if (Sdk == null || !m_AcceptsPlayback)
            {
                return;
            }

            if (FSUtilCplFFBTests.IsForceFeedbackPlaying() || FSUtilCplFFBTests.IsFullForcePlaying())
            {
                FSUtilCplFFBTests.StopPlayForceFeedback();
                FSUtilCplFFBTests.StopPlayFullForce();
                return;
            }
            // The force-only recording does not depend on the vibration choice, so it can run
            // alongside one vibration recording.
            if (m_FFBOnlyForce)
            {
                FSUtilCplFFBTests.StartRecordedForceFeedback(Sdk.InterfaceCmdWheel, "FFBForcesOnly.dat");
            }
            // Exactly one vibration recording is picked from the two flags: engine only, road
            // only, or the mix when both are set; when both are false, only the force recording
            // starts, if that option is set. For example, all three options true starts
            // FFBForcesOnly.dat and EngineRoadMix.wav.
            if (m_FFEngineVibration && !m_FFRoadTexture)
            {
                FSUtilCplFFBTests.StartRecordedFullForce(Sdk.InterfaceCmdWheel, Sdk.InterfaceCmdWheelFullForce, "EngineVibration.wav");
                return;
            }
            if (!m_FFEngineVibration && m_FFRoadTexture)
            {
                FSUtilCplFFBTests.StartRecordedFullForce(Sdk.InterfaceCmdWheel, Sdk.InterfaceCmdWheelFullForce, "RoadTexture.wav");
                return;
            }
            if (m_FFEngineVibration && m_FFRoadTexture)
            {
                FSUtilCplFFBTests.StartRecordedFullForce(Sdk.InterfaceCmdWheel, Sdk.InterfaceCmdWheelFullForce, "EngineRoadMix.wav");
            }
        }
    }
}
