using System.Collections.Generic;
using System.Collections.ObjectModel;
using static System.Convert;

namespace ObriRio
{
    /// <summary>
    /// Json telemetry data processing class
    /// </summary>
    public partial class PCGameTelemetryDataJsonShared
    {
        /// <summary>
        /// Set of telemetry items
        /// </summary>
        /// <returns>key values of telemetry</returns>
        public ObservableCollection<TelemetryItem> DataKeyValuePairListGet()
        {
            ObservableCollection<TelemetryItem> DataKeyValuePairList = new ObservableCollection<TelemetryItem>();
            foreach(KeyValuePair<string, dynamic> Item in (IEnumerable<KeyValuePair<string, dynamic>>)DataDecoded)
            {
                // Values are converted to text here, so a null value becomes an empty string.
                DataKeyValuePairList.Add(new TelemetryItem { Name= Item.Key.ToString(), Value= System.Convert.ToString(Item.Value)});
            }

            return DataKeyValuePairList;
        }
        /// <summary>
        /// Verify it element is changed
        /// </summary>
        /// <param name="Name">Name of telemetry item</param>
        /// <returns>true if item value of named Item is changed</returns>
        public bool IsDataChanged(string Name)
        {
            try
            {
                // An exception here is swallowed and the check continues, so the comparison below
                // decides the result.
                if (null == m_DataDecoded[Name]) return false;
            }
            catch (System.Exception)
            {
            }

            // There is no earlier sample to compare with, so nothing counts as changed.
            if (null == m_DataDecodedPrevious) return false;
            try
            {
                return m_DataDecoded[Name] != m_DataDecodedPrevious[Name];
            }
            catch
            {

                return false;
            }
        }
        /// <summary>
        /// Tries to get integer value delta with previous data state
        /// </summary>
        /// <param name="Name">Name of integer telemetry item</param>
        /// <param name="Delta">Value of delta</param>
        /// <returns>true - if deta is returned successfully</returns>
        public bool DeltaGet(string Name, ref int Delta)
        {
            // Unlike IsDataChanged, this lookup is outside any try, so an exception from the
            // indexer reaches the caller.
            if(null==m_DataDecoded[Name]) return false;
            if (null == m_DataDecodedPrevious)  return false;
            try
            {
                // Each side goes through Convert.ToInt32 first, so a fractional value is rounded
                // to the nearest integer. For example, 5.6 and 3.2 become 6 and 3, giving a Delta
                // of 3. An out-of-range or non-numeric value throws, which returns false and
                // leaves Delta unchanged.
                Delta = ToInt32(m_DataDecoded[Name]) - ToInt32(m_DataDecodedPrevious[Name]);
                return true;
            }
            catch
            {

                return false;
            }
        }
    }

}
