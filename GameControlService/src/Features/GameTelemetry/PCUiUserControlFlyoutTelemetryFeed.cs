/*
 * Holds bindable telemetry state for a flyout: each setter stores its value and then raises a
 * change notification under the property's name, even when the value is unchanged. The shared
 * telemetry source must be passed to Initialize before GameTelemetryReady runs. After that, each
 * GameTelemetryReady call made while IsOpenSettings is true swaps in the source's current list.
 */
using System.Collections.ObjectModel;

namespace GameControlService.Features.GameTelemetry;

public class PCUiUserControlFlyoutTelemetryFeed : PCUiModelBase
{
    private PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
    private bool m_IsOpenSettings;
    private float m_sus0;
    private float m_sus1;
    private float m_sus2;
    private float m_sus3;
    private string m_speed;
    private ObservableCollection<PCGameTelemetryDataJsonShared.TelemetryItem> m_TelemetryList = new ObservableCollection<PCGameTelemetryDataJsonShared.TelemetryItem>();

    public bool IsOpenSettings
    {
        get { return m_IsOpenSettings; }
        set
        {
            m_IsOpenSettings = value;
            OnPropertyChanged("IsOpenSettings");
        }
    }
    public float sus0
    {
        get { return m_sus0; }
        set
        {
            m_sus0 = value;
            OnPropertyChanged("sus0");
        }
    }
    public float sus1
    {
        get { return m_sus1; }
        set
        {
            m_sus1 = value;
            OnPropertyChanged("sus1");
        }
    }
    public float sus2
    {
        get { return m_sus2; }
        set
        {
            m_sus2 = value;
            OnPropertyChanged("sus2");
        }
    }
    public float sus3
    {
        get { return m_sus3; }
        set
        {
            m_sus3 = value;
            OnPropertyChanged("sus3");
        }
    }
    public string speed
    {
        get { return m_speed; }
        set
        {
            m_speed = value;
            OnPropertyChanged("speed");
        }
    }

    public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
    {
        m_TelemetryDataJsonShared = TelemetryDataJsonShared;
    }

    public void GameTelemetryReady()
    {
        // While the flyout is closed the call does nothing, so TelemetryList keeps the last list
        // it was given.
        if (m_IsOpenSettings == true)
        {
            // Goes through the property setter, so the whole collection is replaced rather than
            // edited, and the UI rebinds through the TelemetryList notification. If Initialize has
            // not set m_TelemetryDataJsonShared, this line throws a NullReferenceException.
            TelemetryList = m_TelemetryDataJsonShared.DataKeyValuePairListGet();
        }
    }

    public ObservableCollection<PCGameTelemetryDataJsonShared.TelemetryItem> TelemetryList
    {
        get { return m_TelemetryList; }
        set
        {
            m_TelemetryList = value;
            OnPropertyChanged("TelemetryList");
        }
    }

    /// <summary>
    /// Shared instance created when the type loads; Initialize still has to be called on it before
    /// telemetry arrives.
    /// </summary>
    public static PCUiUserControlFlyoutTelemetryFeed Instance = new PCUiUserControlFlyoutTelemetryFeed();
}
