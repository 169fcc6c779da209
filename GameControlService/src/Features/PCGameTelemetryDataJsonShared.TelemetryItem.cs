/*
 * Models one telemetry entry for a game controller as a mutable data object holding an id, name,
 * string value, requirement list, flag and colour settings and brightness. Most properties are
 * plain stores. Setting IsOnTelemetryList or IsTelemetryAvailable also raises PropertyChanged, so
 * listeners learn when an item joins or leaves the list or its availability changes.
 */
using System;
using System.ComponentModel;
using System.Text.Json;

namespace GameControlService.Features
{
    public partial class  PCGameTelemetryDataJsonShared
    {
        private object m_Lock = new object();

        public  PCGameTelemetryDataJsonShared()
        {
          
        }


        /// <summary>
        /// Outside code names this nested type PCGameTelemetryDataJsonShared.TelemetryItem; no
        /// property checks another, so any combination of values is accepted.
        /// </summary>
        public class TelemetryItem
        {
            int m_Id;
            string m_Name;
            string[] m_Requirement;
            bool m_Editable;
            bool m_IsFlag;
            bool m_IsMultoColor;
            bool m_IsOnTelemetryList;
            bool m_IsTelemetryAvailable;
            int m_Red;
            int m_Green;
            int m_Blue;
            int m_Brightness;

            public int Id
            {
                get
                {
                    return m_Id;
                }


                set
                {
                    m_Id = value;
                }
            }

            public string Name
            {
                get
                {
                    return m_Name;
                }

                set
                {
                    m_Name = value;
                }
            }

            /// <summary>
            /// Value is the only auto-implemented property and raises no change notification, so
            /// listeners see updates to it only by reading it again.
            /// </summary>
            public string Value { get; set; }

            /// <summary>
            /// The array reference is stored as given, not copied, so later changes through the
            /// caller's array show up here, and null is kept as null.
            /// </summary>
            public string[] Requirement
            {
                get
                {
                    return m_Requirement;
                }


                set
                {
                    m_Requirement = value;
                }
            }

            public bool Editable
            {
                get
                {
                    return m_Editable;
                }

                set
                {
                    m_Editable = value;
                }
            }

            public bool IsFlag
            {
                get
                {
                    return m_IsFlag;
                }

                set
                {
                    m_IsFlag = value;
                }
            }

            public bool IsMultiColor
            {
                get
                {
                    return m_IsMultoColor;
                }

                set
                {
                    m_IsMultoColor = value;
                }
            }


            public bool IsOnTelemetryList
            {
                get
                {
                    return m_IsOnTelemetryList;
                }

                set
                {
                    m_IsOnTelemetryList = value;
                    // Raised on every assignment, even when the new value equals the old one, so
                    // subscribers can get repeated notifications for the same state.
                    OnPropertyChanged("IsOnTelemetryList");
                }
            }

            public bool IsTelemetryAvailable
            {
                get
                {
                    return m_IsTelemetryAvailable;
                }

                set
                {
                    m_IsTelemetryAvailable = value;
                    OnPropertyChanged("IsTelemetryAvailable");
                }
            }

            /// <summary>
            /// Colour channels and brightness accept any int; nothing here clamps them, so callers
            /// decide the valid range.
            /// </summary>
            public int Red
            {
                get
                {
                    return m_Red;
                }

                set
                {
                    m_Red = value;
                }
            }

            public int Green
            {
                get
                {
                    return m_Green;
                }

                set
                {
                    m_Green = value;
                }
            }

            public int Blue
            {
                get
                {
                    return m_Blue;
                }

                set
                {
                    m_Blue = value;
                }
            }


            public int Brightness
            {
                get
                {
                    return m_Brightness;
                }

                set
                {
                    m_Brightness = value;
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Runs subscribers synchronously on the setter's thread; with no subscribers the
            /// null-conditional call does nothing.
            /// </summary>
            public void OnPropertyChanged(string Name)
            {
                // If a handler throws, the handlers after it in the invocation list are skipped
                // and the error is logged with the property name, while the setter still completes
                // with the new value already stored.
                try { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Name)); } catch (Exception e)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "TelemetryItem::OnPropertyChanged | PropertyChanged?.Invoke Failed! (" + Name + ") | " + e.Message.ToString());
                }
            }
        }
    }
}
