/*
 * Reports whether a firmware update is available, based only on the model's IsAllFirmwaresUpdated
 * flag. It builds a FirmwareUpdateAdapter and calls ReportUpdateAvailable or
 * ReportNotAvailableUpdate. Any exception is logged asynchronously rather than rethrown.
 */
using System;
using DalviDex.Model;
using LogHelper;

namespace DalviDex
{
    public class FirmwareVersionAdapter
    {
        public FirmwareVersionAdapter() { }

        public void GetDetails(FirmwareVersionDevicesModel model)
        {
            // A null model fails on the flag read below and is logged here, so callers never see
            // it.
            try
            {
                if (!model.IsAllFirmwaresUpdated)
                {
                    FirmwareUpdateAdapter _jalnerioDetectedDevicesLib = new FirmwareUpdateAdapter(true);
                    _jalnerioDetectedDevicesLib.ReportUpdateAvailable();
                }
                else
                {
                    FirmwareUpdateAdapter _jalnerioDetectedDevicesLib = new FirmwareUpdateAdapter(true);
                    _jalnerioDetectedDevicesLib.ReportNotAvailableUpdate();
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: UpdateFirwareAction :" + ex.ToString() + ex.InnerException?.ToString(), true);
            }
        }
    }
}
