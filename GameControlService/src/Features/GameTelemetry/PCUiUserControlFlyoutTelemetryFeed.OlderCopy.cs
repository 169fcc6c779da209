/*
 * View model for the telemetry feed flyout. Every property setter raises a change notification
 * under the property's name. The telemetry thread's Start passes in the shared telemetry store
 * through Initialize. GameTelemetryReady then refreshes the key/value list from that store, but
 * only while the flyout is open.
 */
#pragma warning disable IDE0130 // Namespace does not match folder structure
using GameControlService.Features.GameTelemetry;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;

namespace GameControlService.Features.GameTelemetry
{
    public class PCUiUserControlFlyoutTelemetryFeed : PCUiModelBase
    {
        private PCGameTelemetryDataJsonShared m_TelemetryDataJsonShared;
        private bool m_IsOpenSettings;
        private float m_sus0;
        private float m_sus1;
        private float m_sus2;
        private float m_sus3;
        private string m_speed;
        private ObservableCollection<PCGameTelemetryDataJsonShared.TelemetryItem> m_TelemetryList = new();

        public PCUiUserControlFlyoutTelemetryFeed()
        {
        }

        public bool IsOpenSettings
        {
            get
            {
                return m_IsOpenSettings;
            }
            set
            {
                m_IsOpenSettings = value;
                OnPropertyChanged("IsOpenSettings");
            }
        }

        public float sus0
        {
            get
            {
                return m_sus0;
            }
            set
            {
                m_sus0 = value;
                OnPropertyChanged("sus0");
            }
        }

        public float sus1
        {
            get
            {
                return m_sus1;
            }
            set
            {
                m_sus1 = value;
                OnPropertyChanged("sus1");
            }
        }

        public float sus2
        {
            get
            {
                return m_sus2;
            }
            set
            {
                m_sus2 = value;
                OnPropertyChanged("sus2");
            }
        }

        public float sus3
        {
            get
            {
                return m_sus3;
            }
            set
            {
                m_sus3 = value;
                OnPropertyChanged("sus3");
            }
        }
        public string speed
        {
            get
            {
                return m_speed;
            }
            set
            {
                m_speed = value;
                OnPropertyChanged("speed");
            }
        }

        /// <summary>
        /// A single shared instance, used by the telemetry thread's Start.
        /// </summary>
        public static PCUiUserControlFlyoutTelemetryFeed Instance = new();

        // public
        public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            m_TelemetryDataJsonShared = TelemetryDataJsonShared;
        }
        /// <summary>
        /// Replaces the whole collection, so a binding sees one TelemetryList change per frame.
        /// While the flyout is closed, the list keeps its last snapshot. Initialize must run first,
        /// or reading the store fails when the flyout is open.
        /// </summary>
        public void GameTelemetryReady()
        {
            if (m_IsOpenSettings == true)
            {
                TelemetryList = m_TelemetryDataJsonShared.DataKeyValuePairListGet();
            }
        }
        public ObservableCollection<PCGameTelemetryDataJsonShared.TelemetryItem> TelemetryList
        {
            get
            {
                return m_TelemetryList;
            }
            set
            {
                m_TelemetryList = value;
                OnPropertyChanged("TelemetryList");
            }
        }
    }
}

#pragma warning restore IDE0130 // Namespace does not match folder structure
