/*
 * Keeps a static table of the newest firmware version for each kind of rig device and answers
 * whether the version a device reports is current. LatestFirmwareVersionRead fills the table from
 * a versions.xml file and must run before any lookup. Until it runs, the getters return whatever
 * the fields held before loading. Each Is...Updated method first picks the latest entry through
 * the matching LatestFirmwareVersion... getter, keyed by wheel, base, rim, module, pedal or
 * product codes. It then compares either Major alone or all four parts through
 * IsLatestFirmwareVersion. The remaining helpers format versions as strings and test two versions
 * for equality.
 */
using System;
using System.Xml;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    /// <summary>
    /// Utility Class related to checking firmware version updates
    /// </summary>
    public static class UtilFirmwareVersion
    {
        /// <summary>
        /// Cache of latest known versions, one per device family, shared by every caller in the
        /// process. LatestFirmwareVersionRead writes them; the analog pedal getter also writes one.
        /// Entries loaded from plain-number XML text fill only Major, and their other parts keep
        /// their initial values.
        /// </summary>
        static FS_FIRMWARE_VERSION LATEST_WB_FW_PDD;
        static FS_FIRMWARE_VERSION LATEST_WB_FW_BELT;
        static FS_FIRMWARE_VERSION LATEST_WB_DDCSL_FW;
        static FS_FIRMWARE_VERSION LATEST_WB_P1920_FW;
        static FS_FIRMWARE_VERSION LATEST_WB_PDD25_FW;
        static FS_FIRMWARE_VERSION LATEST_WB_MIATA_FW;
        static FS_FIRMWARE_VERSION LATEST_EBLDC_FW;
        static FS_FIRMWARE_VERSION LATEST_EBLDC_DD_FW;
        static FS_FIRMWARE_VERSION LATEST_EBLDC_DDCSL_FW;
        static FS_FIRMWARE_VERSION LATEST_RMCL_FW;
        static FS_FIRMWARE_VERSION LATEST_RMCLV2_FW;
        static FS_FIRMWARE_VERSION LATEST_RFORMV2_FW;
        static FS_FIRMWARE_VERSION LATEST_PHUB_FW;
        static FS_FIRMWARE_VERSION LATEST_PBME_FW;
        static FS_FIRMWARE_VERSION LATEST_PBMR_FW;
        static FS_FIRMWARE_VERSION LATEST_RWRC_FW;
        static FS_FIRMWARE_VERSION LATEST_RUH_FW;
        static FS_FIRMWARE_VERSION LATEST_DDGT_FW;
        static FS_FIRMWARE_VERSION LATEST_CSLSWGT3_FW;
        static FS_FIRMWARE_VERSION LATEST_CSSWRS_FW;
        static FS_FIRMWARE_VERSION LATEST_CSSWBMWV2_FW;
        static FS_FIRMWARE_VERSION LATEST_CSUHV2_FW;
        static FS_FIRMWARE_VERSION LATEST_CSSWF1ESV2_FW;
        static FS_FIRMWARE_VERSION LATEST_PSWBENT_FW;
        static FS_FIRMWARE_VERSION LATEST_PSWBENT_VIDEO_FW;
        static FS_FIRMWARE_VERSION LATEST_PSWBMW_FW;
        /// <summary>
        /// The LATEST_Z_ entries hold four-part versions for rims that report semantic versions.
        /// LatestFirmwareVersionWheelRim prefers them over the Major-only entry for the same rim
        /// when the rim's current version looks semantic.
        /// </summary>
        static FS_FIRMWARE_VERSION LATEST_Z_RFORMV2_FW;
        static FS_FIRMWARE_VERSION LATEST_Z_DDGT_FW;
        static FS_FIRMWARE_VERSION LATEST_Z_GTSWX_FW;
        static FS_FIRMWARE_VERSION LATEST_PVGT_FW;
        static FS_FIRMWARE_VERSION LATEST_CSSWFORMV3_FW;
        static FS_FIRMWARE_VERSION LATEST_WHEELHUB_FW;
        static FS_FIRMWARE_VERSION LATEST_ARCEE_FW;
        static FS_FIRMWARE_VERSION LATEST_WQR_PDD_FW;
        static FS_FIRMWARE_VERSION LATEST_WQR_DDCSL_FW;
        static FS_FIRMWARE_VERSION LATEST_WQR_P1920_FW;
        static FS_FIRMWARE_VERSION LATEST_WQR_PDD25_FW;
        /// <summary>
        /// Returned for any type code or product id that no table matches.
        /// LatestFirmwareVersionRead sets all its parts, Status included, to zero, so comparing any
        /// reported version against it reports the device as up to date.
        /// </summary>
        static FS_FIRMWARE_VERSION DUMMY_VER;
        /// <summary>
        /// Not read from the XML file. LatestFirmwareVersionPedals zeroes its Major and Minor on
        /// every analog-pedal lookup, and its Patch and Revision are never assigned in this class.
        /// </summary>
        static FS_FIRMWARE_VERSION LATEST_PANALOG_FW;
        static FS_FIRMWARE_VERSION LATEST_CSPV3_FW;
        static FS_FIRMWARE_VERSION LATEST_CSLP_FW;      // LC pedals
        static FS_FIRMWARE_VERSION LATEST_CSLP_LCK_FW;  // LC pedals lock well (V3 only)
        static FS_FIRMWARE_VERSION LATEST_CSL_EP_V2_FW; // EP pedals v2
        static FS_FIRMWARE_VERSION LATEST_PODIUMPEDALS_FW; // Podium Pedals
        static FS_FIRMWARE_VERSION LATEST_CSUSB_P_FW;
        static FS_FIRMWARE_VERSION LATEST_CSUSB_GS_FW;
        static FS_FIRMWARE_VERSION LATEST_CSUSB_HB_FW;

        #region
        /// <summary>
        /// Fetch Latest firmware version for wheelbase
        /// </summary>
        /// <param name="WheelType"></param>
        /// <param name="BaseType"></param>
        /// <returns></returns>
        public static FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBase(uint WheelType, uint BaseType)
        {
            // DDCSL and GTDDPRO share one entry and are decided before BaseType is looked at, so
            // their base type never changes the result.
            if ((uint)FS_WHEEL_TYPE.DDCSL == WheelType || (uint)FS_WHEEL_TYPE.GTDDPRO == WheelType)
            {
                return LATEST_WB_DDCSL_FW;
            }
            else if ((uint)FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                // For GENERIC wheels the base type picks the entry. The CSDD XML element is stored
                // in LATEST_WB_P1920_FW, and that entry is also the fallback for any base type not
                // listed here.
                if ((uint)FS_WHEEL_BASETYPE.CSDD == BaseType || (uint)FS_WHEEL_BASETYPE.CSDDPLUS == BaseType)
                {
                    return LATEST_WB_P1920_FW;
                }
                if ((uint)FS_WHEEL_BASETYPE.PDD25 == BaseType || (uint)FS_WHEEL_BASETYPE.PDD25PLUS == BaseType)
                {
                    return LATEST_WB_PDD25_FW;
                }
                if ((uint)FS_WHEEL_BASETYPE.MIATA == BaseType ||
                    (uint)FS_WHEEL_BASETYPE.MIATAPS == BaseType)
                {
                    return LATEST_WB_MIATA_FW;
                }
                else
                {
                    return LATEST_WB_P1920_FW;
                }
            }
            else if ((uint)FS_WHEEL_TYPE.DD10 == WheelType ||
                (uint)FS_WHEEL_TYPE.DD10_PS4 == WheelType ||
                (uint)FS_WHEEL_TYPE.DD20 == WheelType)
            {
                // DD10, DD10_PS4 and DD20 all use the PDD entry, which the loader reads as a
                // four-part version.
                return LATEST_WB_FW_PDD;
            }
            else
            {
                // Every wheel type not matched above, unknown codes included, falls to the BELT
                // entry, which the loader fills from a single number into Major only.
                return LATEST_WB_FW_BELT;
            }
        }
        /// <summary>
        /// Fetch Latest firmware version for wheelbase motor
        /// </summary>
        /// <param name="WheelType"></param>
        /// <param name="BaseType"></param>
        /// <returns></returns>
        public static FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBaseMotor(uint WheelType, uint BaseType)
        {
            // BaseType is not read by this getter; the motor entry depends on wheel type alone.
            // DD10 and DD20 use EBLDC_DD, while DDCSL, GTDDPRO and GENERIC share EBLDC_DDCSL.
            // Everything else, DD10_PS4 included, gets the Major-only EBLDC entry.
            if ((uint)FS_WHEEL_TYPE.DD10 == WheelType || (uint)FS_WHEEL_TYPE.DD20 == WheelType)
            {
                return LATEST_EBLDC_DD_FW;
            }
            else if ((uint)FS_WHEEL_TYPE.DDCSL == WheelType || (uint)FS_WHEEL_TYPE.GTDDPRO == WheelType)
            {
                return LATEST_EBLDC_DDCSL_FW;
            }
            else if ((uint)FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                return LATEST_EBLDC_DDCSL_FW;
            }
            else
            {
                return LATEST_EBLDC_FW;
            }
        }
        /// <summary>
        /// Fetch Latest firmware version for wheelbase QR
        /// </summary>
        /// <param name="WheelType"></param>
        /// <param name="BaseType"></param>
        /// <returns></returns>
        public static FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBaseWQR(uint WheelType, uint BaseType)
        {
            // Mirrors LatestFirmwareVersionWheelBase but has no MIATA branch, so a GENERIC wheel
            // on a MIATA base falls to the WQR_CSDD entry held in LATEST_WQR_P1920_FW. Every wheel
            // that is not GENERIC, DDCSL or GTDDPRO uses the Major-only WQR entry.
            if ((uint)FS_WHEEL_TYPE.DDCSL == WheelType || (uint)FS_WHEEL_TYPE.GTDDPRO == WheelType)
            {
                return LATEST_WQR_DDCSL_FW;
            }
            else if ((uint)FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                if ((uint)FS_WHEEL_BASETYPE.CSDD == BaseType || (uint)FS_WHEEL_BASETYPE.CSDDPLUS == BaseType)
                {
                    return LATEST_WQR_P1920_FW;
                }
                if ((uint)FS_WHEEL_BASETYPE.PDD25 == BaseType || (uint)FS_WHEEL_BASETYPE.PDD25PLUS == BaseType)
                {
                    return LATEST_WQR_PDD25_FW;
                }
                else
                {
                    return LATEST_WQR_P1920_FW;
                }
            }
            else
            {
                return LATEST_WQR_PDD_FW;
            }
        }
        /// <summary>
        /// Fetch Latest firmware version for wheel rim
        /// </summary>
        /// <param name="RimType"></param>
        /// <param name="CurrentFirmwareVersion"></param>
        /// <param name="IsEufe"></param>
        /// <returns></returns>
        public static FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRim(uint RimType, FS_FIRMWARE_VERSION CurrentFirmwareVersion, bool IsEufe)
        {
            if (0 < CurrentFirmwareVersion.Minor || 0 < CurrentFirmwareVersion.Patch || 0 < CurrentFirmwareVersion.Revision || true == IsEufe || (uint)FS_WHEEL_SWTYPE.GTSWX <= RimType)
            {
                if ((uint)FS_WHEEL_SWTYPE.CSWRFORMV2 == RimType)
                {
                    return LATEST_Z_RFORMV2_FW;
                }
                if ((uint)FS_WHEEL_SWTYPE.DDRGT == RimType)
                {
                    return LATEST_Z_DDGT_FW;
                }
                if ((uint)FS_WHEEL_SWTYPE.GTSWX == RimType)
                {
                    return LATEST_Z_GTSWX_FW;
                }
                if ((uint)FS_WHEEL_SWTYPE.CSSWPVGT == RimType)
                {
                    return LATEST_PVGT_FW;
                }
                if ((uint)FS_WHEEL_SWTYPE.CSSWFORMV3 == RimType)
                {
                    return LATEST_CSSWFORMV3_FW;
                }
                if ((uint)FS_WHEEL_SWTYPE.WHEELHUB == RimType)
                {
                    return LATEST_WHEELHUB_FW;
                }
                if ((uint)FS_WHEEL_SWTYPE.ARCEE == RimType)
                {
                    return LATEST_ARCEE_FW;
                }
            }
            // Rim types not returned by the first block land here, including semantic rims whose
            // type has no four-part entry. PVGT, FORMV3, WHEELHUB and ARCEE appear only in the
            // first block, so when that block is skipped for them they end at DUMMY_VER.
            if ((uint)FS_WHEEL_SWTYPE.CSLRMCL == RimType)
            {
                return LATEST_RMCL_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSLRMCLV1_1 == RimType)
            {
                return LATEST_RMCLV2_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSWRFORMV2 == RimType)
            {
                return LATEST_RFORMV2_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.PHUB == RimType)
            {
                return LATEST_PHUB_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSLRWRC == RimType)
            {
                return LATEST_RWRC_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSLRUH == RimType)
            {
                return LATEST_RUH_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.DDRGT == RimType)
            {
                return LATEST_DDGT_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSSWBMWV2 == RimType)
            {
                return LATEST_CSSWBMWV2_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSSWRS == RimType)
            {
                return LATEST_CSSWRS_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSUHV2 == RimType)
            {
                return LATEST_CSUHV2_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSSWF1ESV2 == RimType)
            {
                return LATEST_CSSWF1ESV2_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.PSWBMW == RimType)
            {
                return LATEST_PSWBMW_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.PSWBENT == RimType)
            {
                return LATEST_PSWBENT_FW;
            }
            if ((uint)FS_WHEEL_SWTYPE.CSLSWGT3 == RimType)
            {
                return LATEST_CSLSWGT3_FW;
            }
            else
            {
                // Unknown rim codes get the all-zero DUMMY_VER, which IsLatestFirmwareVersion
                // always treats as met, so such rims are reported as current.
                return DUMMY_VER;
            }
        }
        /// <summary>
        /// Get Button Module Firmware version
        /// </summary>
        /// <param name="SteeringWheelModuleType"></param>
        /// <returns></returns>
        public static FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRimButtonModule(uint SteeringWheelModuleType)
        {
            // Only PBMR has its own entry; every other module code, not just PBME, gets the
            // Major-only PBME entry.
            if ((uint)FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
            {
                return LATEST_PBMR_FW;
            }
            return LATEST_PBME_FW;
        }
        /// <summary>
        /// Fetch Latest firmware version for pedals
        /// </summary>
        /// <param name="IsDevicePedalsViaUsbFound"></param>
        /// <param name="WheelBasePedalsType"></param>
        /// <param name="UsbPedalsType"></param>
        /// <returns></returns>
        public static FS_FIRMWARE_VERSION LatestFirmwareVersionPedals(bool IsDevicePedalsViaUsbFound, uint WheelBasePedalsType, uint UsbPedalsType)
        {
            // The USB flag decides which of the two type codes is used, and the other is never
            // read, so callers may pass 0 for it.
            uint PedalType = 0;
            if (true == IsDevicePedalsViaUsbFound)
            {
                PedalType = UsbPedalsType;
            }
            else
            {
                PedalType = WheelBasePedalsType;
            }
            // Analog pedals have no entry in the file. Major and Minor are zeroed on the shared
            // field on each call and that field is returned, so any reported analog version with
            // Major 1 or higher compares as current.
            if ((uint)FS_PEDALSTYPE.ANALOG == PedalType)
            {
                LATEST_PANALOG_FW.Major = 0;
                LATEST_PANALOG_FW.Minor = 0;
                return LATEST_PANALOG_FW;
            }
            // Pedal entries other than PODIUMPEDALS carry only Major and Minor from the file.
            // CSLEP and CSLEPV2 both map to the EP V2 entry.
            if ((uint)FS_PEDALSTYPE.CSPV3 == PedalType)
            {
                return LATEST_CSPV3_FW;
            }
            if ((uint)FS_PEDALSTYPE.CSLEPLC == PedalType)
            {
                return LATEST_CSLP_FW;
            }
            if ((uint)FS_PEDALSTYPE.CSLPLCK == PedalType)
            {
                return LATEST_CSLP_LCK_FW;
            }
            if ((uint)FS_PEDALSTYPE.CSLEP == PedalType)
            {
                return LATEST_CSL_EP_V2_FW;
            }
            if ((uint)FS_PEDALSTYPE.CSLEPV2 == PedalType)
            {
                return LATEST_CSL_EP_V2_FW;
            }
            if ((uint)FS_PEDALSTYPE.PODIUMPEDALS == PedalType)
            {
                return LATEST_PODIUMPEDALS_FW;
            }
            else
            {
                // Pedal codes with no entry get DUMMY_VER, which every reported version meets or
                // exceeds.
                return DUMMY_VER;
            }
        }
        /// <summary>
        /// Fetch Latest firmware version for USB adapter
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns></returns>
        public static FS_FIRMWARE_VERSION LatestFirmwareVersionUsbAdapter(int ProductId)
        {
            // Product id 6802 selects the entry loaded from the Shifter element, 6803 the
            // Handbrake element and 6805 the Pedals element under USBAdapter. Any other id returns
            // DUMMY_VER.
            if (6802 == ProductId)
            {
                return LATEST_CSUSB_GS_FW;
            }
            if (6803 == ProductId)
            {
                return LATEST_CSUSB_HB_FW;
            }
            if (6805 == ProductId)
            {
                return LATEST_CSUSB_P_FW;
            }
            else
            {
                return DUMMY_VER;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Check if is latest version firmware for wheelbase
        /// </summary>
        /// <param name="WheelType"></param>
        /// <param name="BaseType"></param>
        /// <param name="CurrentFirmwareVersion"></param>
        /// <param name="IsVersionSemantic"></param>
        /// <returns></returns>
        public static bool IsFirmwareVersionWheelBaseUpdated(uint WheelType, uint BaseType, FS_FIRMWARE_VERSION CurrentFirmwareVersion, bool IsVersionSemantic)
        {
            FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionWheelBase(WheelType, BaseType);
            if (IsVersionSemantic == true)
            {
                return IsLatestFirmwareVersion(CurrentFirmwareVersion, LatestVersion, IsVersionSemantic, UtilDevice.IsWheelBasePodiumDD(BaseType, WheelType));
            }
            return LatestVersion.Major <= CurrentFirmwareVersion.Major;
        }
        /// <summary>
        /// Check if is latest version firmware for wheelbase motor
        /// </summary>
        /// <param name="WheelType"></param>
        /// <param name="BaseType"></param>
        /// <param name="CurrentFirmwareVersionWheelBaseMotor"></param>
        /// <param name="IsVersionSemantic"></param>
        /// <returns></returns>
        public static bool IsFirmwareVersionWheelBaseMotorUpdated(uint WheelType, uint BaseType, FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelBaseMotor, bool IsVersionSemantic)
        {
            // For GENERIC wheels on CSDD, PDD25 or MIATA bases, plain or PLUS/PS, the motor is
            // reported current without reading any version. Other GENERIC bases still go through
            // the EBLDC_DDCSL comparison below.
            if ((uint)FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                if (((uint)FS_WHEEL_BASETYPE.CSDD == BaseType || (uint)FS_WHEEL_BASETYPE.CSDDPLUS == BaseType) ||
                     ((uint)FS_WHEEL_BASETYPE.PDD25 == BaseType || (uint)FS_WHEEL_BASETYPE.PDD25PLUS == BaseType) ||
                     ((uint)FS_WHEEL_BASETYPE.MIATA == BaseType || (uint)FS_WHEEL_BASETYPE.MIATAPS == BaseType))
                {
                    return true;
                }
            }
            FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionWheelBaseMotor(WheelType, BaseType);
            if (IsVersionSemantic == true)
            {
                return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelBaseMotor, LatestVersion, IsVersionSemantic, UtilDevice.IsWheelBasePodiumDD(BaseType, WheelType));
            }
            return LatestVersion.Major <= CurrentFirmwareVersionWheelBaseMotor.Major;
        }
        /// <summary>
        /// Check if is latest version firmware for wheelbase QR
        /// </summary>
        /// <param name="WheelType"></param>
        /// <param name="BaseType"></param>
        /// <param name="CurrentFirmwareVersionWheelBaseWQR"></param>
        /// <param name="IsVersionSemantic"></param>
        /// <returns></returns>
        public static bool IsFirmwareVersionWheelBaseWQRUpdated(uint WheelType, uint BaseType, FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelBaseWQR, bool IsVersionSemantic)
        {
            // Unlike the base and motor checks, the semantic path here passes no podium flag, so
            // the default false applies and a higher Major always wins.
            FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionWheelBaseWQR(WheelType, BaseType);
            if (IsVersionSemantic == true)
            {
                return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelBaseWQR, LatestVersion, IsVersionSemantic);
            }
            // In the Major-only path a reported Major of 0 counts as current. Otherwise the result
            // is latest Major <= current Major, e.g. latest 4 and current 3 gives false.
            return 0 == CurrentFirmwareVersionWheelBaseWQR.Major ? true : !(LatestVersion.Major > CurrentFirmwareVersionWheelBaseWQR.Major);
        }
        /// <summary>
        /// Check if is latest version firmware for wheel rim
        /// </summary>
        /// <param name="BaseType"></param>
        /// <param name="RimType"></param>
        /// <param name="CurrentFirmwareVersionWheelRim"></param>
        /// <param name="IsEufe"></param>
        /// <returns></returns>
        public static bool IsFirmwareVersionWheelRimUpdated(uint BaseType, uint RimType, FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelRim, bool IsEufe)
        {
            // ensure that wheel rim firmware version updated in case product string is invalid from each wheel rim module
            if (0 == CurrentFirmwareVersionWheelRim.Major && 0 == CurrentFirmwareVersionWheelRim.Minor && 0 == CurrentFirmwareVersionWheelRim.Patch && 0 == CurrentFirmwareVersionWheelRim.Revision)
            {
                return true;
            }

            // These wheel rims on firmware major version 41 or 42 are reported as not updatable due to the EUFE hardware reset bug
            if ((uint)FS_WHEEL_SWTYPE.CSSWBMWV2 == RimType ||
                (uint)FS_WHEEL_SWTYPE.CSSWRS == RimType ||
                (uint)FS_WHEEL_SWTYPE.CSUHV2 == RimType ||
                (uint)FS_WHEEL_SWTYPE.CSSWF1ESV2 == RimType)
            {
                // Returning false here skips the lookup entirely, so these four rim types on Major
                // 41 or 42 are never reported current, whatever the file lists.
                if (41 == CurrentFirmwareVersionWheelRim.Major ||
                    42 == CurrentFirmwareVersionWheelRim.Major)
                {
                    return false;
                }
            }

            // The rim's own version and IsEufe drive the table choice in
            // LatestFirmwareVersionWheelRim. IsEufe is then passed on as the semantic flag, but
            // with the podium flag left false it does not change the result, so this is a plain
            // Major, Minor, Patch, Revision comparison.
            FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionWheelRim(RimType, CurrentFirmwareVersionWheelRim, IsEufe);
            return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelRim, LatestVersion, IsEufe);
        }
        /// <summary>
        /// Check if is latest version firmware for button module
        /// </summary>
        /// <param name="SteeringWheelModuleType"></param>
        /// <param name="FirmwareVersionWheelRimButtonModule"></param>
        /// <returns></returns>
        public static bool IsFirmwareVersionWheelRimButtonModuleUpdated(uint SteeringWheelModuleType, FS_FIRMWARE_VERSION FirmwareVersionWheelRimButtonModule)
        {
            // Starts true, so module types other than PBME and PBMR are always reported current.
            bool bIsLatest = true;
            if ((uint)FS_WHEEL_SW_MODULETYPE.PBME == SteeringWheelModuleType)
            {
                bIsLatest = LATEST_PBME_FW.Major <= FirmwareVersionWheelRimButtonModule.Major;
            }
            else if ((uint)FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
            {
                bool IsEufe = false;
                // Any non-zero Minor, Patch or Revision marks PBMR as semantic, the same test
                // LatestFirmwareVersionWheelRim applies to rims. The flag is forwarded but does
                // not change the comparison without the podium flag.
                if (0 < FirmwareVersionWheelRimButtonModule.Minor || 0 < FirmwareVersionWheelRimButtonModule.Patch || 0 < FirmwareVersionWheelRimButtonModule.Revision)
                {
                    IsEufe = true;
                }
                bIsLatest = IsLatestFirmwareVersion(FirmwareVersionWheelRimButtonModule, LatestFirmwareVersionWheelRimButtonModule(SteeringWheelModuleType), IsEufe);
            }
            return bIsLatest;
        }
        /// <summary>
        /// Check if is latest version firmware for pedals
        /// </summary>
        /// <param name="IsDevicePedalsViaUsbFound"></param>
        /// <param name="PedalType"></param>
        /// <param name="CurrentFirmwareVersion"></param>
        /// <param name="IsVersionSemantic"></param>
        /// <returns></returns>
        public static bool IsFirmwareVersionPedalsUpdated(bool IsDevicePedalsViaUsbFound, uint PedalType, FS_FIRMWARE_VERSION CurrentFirmwareVersion, bool IsVersionSemantic)
        {
            // Starts true, so pedals not found over USB are never compared and always count as
            // current.
            bool bIsLatest = true;
            if (true == IsDevicePedalsViaUsbFound)
            {
                // This 0 is never read. With the USB flag true, LatestFirmwareVersionPedals
                // selects by its third argument, which here is PedalType.
                uint BasePedalType = 0;
                FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionPedals(IsDevicePedalsViaUsbFound, BasePedalType, PedalType);
                bIsLatest = IsLatestFirmwareVersion(CurrentFirmwareVersion, LatestVersion, IsVersionSemantic);
            }
            return bIsLatest;
        }
        /// <summary>
        /// Check if is latest version firmware for USB adapter
        /// </summary>
        /// <param name="IsDeviceHandbrakeViaUsbFound"></param>
        /// <param name="DeviceUsbAdapterInfo"></param>
        /// <returns></returns>
        public static bool IsFirmwareVersionUsbAdapterUpdated(bool IsDeviceHandbrakeViaUsbFound, FS_DEVICE_INFO DeviceUsbAdapterInfo)
        {
            // The comparison only runs when the handbrake flag is set; otherwise the result is
            // true. The product id alone still picks the adapter entry, so a shifter or pedal
            // adapter id passed with the flag set gets its own entry.
            bool bIsLatest = true;
            if (true == IsDeviceHandbrakeViaUsbFound)
            {
                FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionUsbAdapter(DeviceUsbAdapterInfo.ProductId);
                // Always passes true as the semantic flag, which does not change the comparison
                // without the podium flag. Adapter entries are loaded with Major and Minor only;
                // their Patch and Revision come from the fields' initial values.
                bIsLatest = IsLatestFirmwareVersion(DeviceUsbAdapterInfo.FirmwareVersion, LatestVersion, true);
            }
            return bIsLatest;
        }
        /// <summary>
        /// Check if is latest version firmware based of file
        /// </summary>
        /// <param name="CurrentVersion"></param>
        /// <param name="LatestVersion"></param>
        /// <param name="IsSemanticVersion">
        /// Usage:
        /// IsSemanticVersion from wheel rim is IsEufe
        /// IsSemanticVersion from wheelbase is IsVersionSemantic
        /// </param>
        /// <param name="IsWheelBasePodiumDD"></param>
        /// <returns></returns>
        public static bool IsLatestFirmwareVersion(FS_FIRMWARE_VERSION CurrentVersion, FS_FIRMWARE_VERSION LatestVersion, bool IsSemanticVersion, bool IsWheelBasePodiumDD = false)
        {
            if (CurrentVersion.Major < LatestVersion.Major)
            {
                return false;
            }
            else if (CurrentVersion.Major > LatestVersion.Major)
            {
                if (IsWheelBasePodiumDD)
                {
                    if (IsSemanticVersion && CurrentVersion.Revision == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (CurrentVersion.Major != LatestVersion.Major)
                {
                    return true;
                }
                else
                {
                    // Majors are equal from here on. Minor, then Patch, then Revision decide, with
                    // a lower part meaning out of date and a higher part meaning current.
                    if (CurrentVersion.Minor < LatestVersion.Minor)
                    {
                        return false;
                    }
                    else if (CurrentVersion.Minor > LatestVersion.Minor || CurrentVersion.Minor != LatestVersion.Minor)
                    {
                        return true;
                    }
                    else
                    {
                        if (CurrentVersion.Patch < LatestVersion.Patch)
                        {
                            return false;
                        }
                        else if (CurrentVersion.Patch > LatestVersion.Patch || CurrentVersion.Patch != LatestVersion.Patch)
                        {
                            return true;
                        }
                        else
                        {
                            // On the last part an equal Revision also returns true, so an exact
                            // match with the file counts as current.
                            if (CurrentVersion.Revision < LatestVersion.Revision)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Load latest firmware versions from XML
        /// </summary>
        public static void LatestFirmwareVersionRead()
        {
            // Any read failure jumps to the catch below and stops the load at that point. Fields
            // already assigned keep their new values, later ones keep what they held, and
            // DUMMY_VER is zeroed only when every section loads. Nothing is rethrown, so callers
            // learn of a partial load only through the log.
            try
            {
                XmlDocument FwVersionXmlInfo = new XmlDocument();
                // The relative path is resolved from the process's current directory. A missing
                // file or malformed XML throws here, before any field is touched.
                FwVersionXmlInfo.Load("..\\..\\Jalnerio Wheel\\fw\\versions.xml");

                #region WheelBase version
                // Sections and entries are looked up by exact element name directly under their
                // parent. Every WheelBase entry is optional, and a missing one leaves its field
                // unchanged.
                XmlNode WheelBaseVersionInfo = FwVersionXmlInfo.DocumentElement.SelectSingleNode("WheelBase");
                if (null != WheelBaseVersionInfo)
                {
                    if (null != WheelBaseVersionInfo.SelectSingleNode("BELT"))
                    {
                        // BELT holds a single number and fills Major only. Non-numeric text or a
                        // value outside 0 to 65535 makes Convert.ToUInt16 throw and ends the load.
                        LATEST_WB_FW_BELT.Major = Convert.ToUInt16(WheelBaseVersionInfo.SelectSingleNode("BELT").InnerText);
                    }
                    if (null != WheelBaseVersionInfo.SelectSingleNode("PDD"))
                    {
                        string[] result = WheelBaseVersionInfo.SelectSingleNode("PDD").InnerText.Split('.');
                        LATEST_WB_FW_PDD.Major = Convert.ToUInt16(result[0]);
                        LATEST_WB_FW_PDD.Minor = Convert.ToUInt16(result[1]);
                        LATEST_WB_FW_PDD.Patch = Convert.ToUInt16(result[2]);
                        LATEST_WB_FW_PDD.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelBaseVersionInfo.SelectSingleNode("CSLDD"))
                    {
                        string[] result = WheelBaseVersionInfo.SelectSingleNode("CSLDD").InnerText.Split('.');
                        LATEST_WB_DDCSL_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_WB_DDCSL_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_WB_DDCSL_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_WB_DDCSL_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelBaseVersionInfo.SelectSingleNode("CSDD"))
                    {
                        string[] result = WheelBaseVersionInfo.SelectSingleNode("CSDD").InnerText.Split('.');
                        // The CSDD element fills LATEST_WB_P1920_FW, the entry used for GENERIC
                        // wheels on CSDD or CSDDPLUS bases and for unlisted GENERIC bases.
                        LATEST_WB_P1920_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_WB_P1920_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_WB_P1920_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_WB_P1920_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if ((null != WheelBaseVersionInfo.SelectSingleNode("MIATA")))
                    {
                        string[] result = WheelBaseVersionInfo.SelectSingleNode("MIATA").InnerText.Split('.');
                        LATEST_WB_MIATA_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_WB_MIATA_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_WB_MIATA_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_WB_MIATA_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelBaseVersionInfo.SelectSingleNode("PDD25"))
                    {
                        string[] result = WheelBaseVersionInfo.SelectSingleNode("PDD25").InnerText.Split('.');
                        LATEST_WB_PDD25_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_WB_PDD25_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_WB_PDD25_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_WB_PDD25_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                }
                // Motor entries are also optional. EBLDC is a single Major, while EBLDC_DD and
                // EBLDC_DDCSL are four-part.
                if (null != FwVersionXmlInfo.DocumentElement.SelectSingleNode("WheelBaseMotor"))
                {
                    XmlNode WheelBaseMotorVersionInfo = FwVersionXmlInfo.DocumentElement.SelectSingleNode("WheelBaseMotor");
                    if (null != WheelBaseMotorVersionInfo.SelectSingleNode("EBLDC"))
                    {
                        LATEST_EBLDC_FW.Major = Convert.ToUInt16(WheelBaseMotorVersionInfo.SelectSingleNode("EBLDC").InnerText);
                    }
                    if (null != WheelBaseMotorVersionInfo.SelectSingleNode("EBLDC_DD"))
                    {
                        string[] result = WheelBaseMotorVersionInfo.SelectSingleNode("EBLDC_DD").InnerText.Split('.');
                        LATEST_EBLDC_DD_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_EBLDC_DD_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_EBLDC_DD_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_EBLDC_DD_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelBaseMotorVersionInfo.SelectSingleNode("EBLDC_DDCSL"))
                    {
                        string[] result = WheelBaseMotorVersionInfo.SelectSingleNode("EBLDC_DDCSL").InnerText.Split('.');
                        LATEST_EBLDC_DDCSL_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_EBLDC_DDCSL_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_EBLDC_DDCSL_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_EBLDC_DDCSL_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                }
                #endregion

                #region Wheel rim version
                XmlNode WheelRimVersionInfo = FwVersionXmlInfo.DocumentElement.SelectSingleNode("SteeringWheels");
                // Unlike the optional entries further down, the fourteen single-number elements
                // that follow are read without a null check. If SteeringWheels exists but lacks
                // any of them, the InnerText access throws and no later section loads.
                if (null != WheelRimVersionInfo)
                {
                    // RMOD
                    LATEST_RMCL_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("CSLRMCL").InnerText);
                    LATEST_RMCLV2_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("CSLRMCLV2").InnerText);
                    LATEST_RFORMV2_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("CSWRFORMV2").InnerText);
                    LATEST_PHUB_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("PHUB").InnerText);
                    LATEST_PBME_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("PBME").InnerText);
                    LATEST_RWRC_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("CSLRWRC").InnerText);
                    LATEST_RUH_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("CSLRUH").InnerText);
                    LATEST_CSLSWGT3_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("CSLSWGT3").InnerText);
                    // These element names differ from their fields: P2013 fills CSSWRS, P2014
                    // fills CSSWBMWV2, P2015 fills CSUHV2 and P2017 fills CSSWF1ESV2.
                    LATEST_CSSWRS_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("P2013").InnerText);
                    LATEST_CSSWBMWV2_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("P2014").InnerText);
                    LATEST_CSUHV2_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("P2015").InnerText);
                    LATEST_CSSWF1ESV2_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("P2017").InnerText);
                    LATEST_DDGT_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("DDGT").InnerText);
                    LATEST_PSWBMW_FW.Major = Convert.ToUInt16(WheelRimVersionInfo.SelectSingleNode("PSWBMW").InnerText);
                    // P1705 fills LATEST_PSWBENT_FW as a four-part version, unlike the Major-only
                    // rim entries above.
                    if (WheelRimVersionInfo.SelectSingleNode("P1705") != null)
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("P1705").InnerText.Split('.');
                        LATEST_PSWBENT_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_PSWBENT_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_PSWBENT_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_PSWBENT_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    // ext P1705
                    if (WheelRimVersionInfo.SelectSingleNode("P1705_VIDEO") != null)
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("P1705_VIDEO").InnerText.Split('.');
                        LATEST_PSWBENT_VIDEO_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_PSWBENT_VIDEO_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_PSWBENT_VIDEO_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_PSWBENT_VIDEO_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    // Semantic versioning RMOD
                    if (null != WheelRimVersionInfo.SelectSingleNode("ZFORMV2"))
                    {
                        // The Z entries and those after them are optional and four-part.
                        // LatestFirmwareVersionWheelRim returns them only from its first block.
                        string[] result = WheelRimVersionInfo.SelectSingleNode("ZFORMV2").InnerText.Split('.');
                        LATEST_Z_RFORMV2_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_Z_RFORMV2_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_Z_RFORMV2_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_Z_RFORMV2_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelRimVersionInfo.SelectSingleNode("ZDDGT"))
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("ZDDGT").InnerText.Split('.');
                        LATEST_Z_DDGT_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_Z_DDGT_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_Z_DDGT_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_Z_DDGT_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelRimVersionInfo.SelectSingleNode("GTSWX"))
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("GTSWX").InnerText.Split('.');
                        LATEST_Z_GTSWX_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_Z_GTSWX_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_Z_GTSWX_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_Z_GTSWX_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelRimVersionInfo.SelectSingleNode("PBMR"))
                    {
                        // The button-module getter reads PBMR from this rim section. It is
                        // four-part, while PBME above is Major only.
                        string[] result = WheelRimVersionInfo.SelectSingleNode("PBMR").InnerText.Split('.');
                        LATEST_PBMR_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_PBMR_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_PBMR_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_PBMR_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelRimVersionInfo.SelectSingleNode("PVGT"))
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("PVGT").InnerText.Split('.');
                        LATEST_PVGT_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_PVGT_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_PVGT_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_PVGT_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelRimVersionInfo.SelectSingleNode("CSSWFORMV3"))
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("CSSWFORMV3").InnerText.Split('.');
                        LATEST_CSSWFORMV3_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_CSSWFORMV3_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_CSSWFORMV3_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_CSSWFORMV3_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelRimVersionInfo.SelectSingleNode("WHEELHUB"))
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("WHEELHUB").InnerText.Split('.');
                        LATEST_WHEELHUB_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_WHEELHUB_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_WHEELHUB_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_WHEELHUB_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                    if (null != WheelRimVersionInfo.SelectSingleNode("ARCEE"))
                    {
                        string[] result = WheelRimVersionInfo.SelectSingleNode("ARCEE").InnerText.Split('.');
                        LATEST_ARCEE_FW.Major = Convert.ToUInt16(result[0]);
                        LATEST_ARCEE_FW.Minor = Convert.ToUInt16(result[1]);
                        LATEST_ARCEE_FW.Patch = Convert.ToUInt16(result[2]);
                        LATEST_ARCEE_FW.Revision = Convert.ToUInt16(result[3]);
                    }
                }
                #endregion

                #region Pedals version
                XmlNode PedalsVersionInfo = FwVersionXmlInfo.DocumentElement.SelectSingleNode("Pedals");
                if (null != PedalsVersionInfo)
                {
                    // Every Pedals element is required once the section exists. All but
                    // PODIUMPEDALS are read as Major.Minor, so "3.4" is enough for them, while
                    // PODIUMPEDALS needs four parts.
                    string[] result = PedalsVersionInfo.SelectSingleNode("CSPV3").InnerText.Split('.');
                    LATEST_CSPV3_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_CSPV3_FW.Minor = Convert.ToUInt16(result[1]);
                    // LC pedals
                    result = PedalsVersionInfo.SelectSingleNode("CSLEPLC").InnerText.Split('.');
                    LATEST_CSLP_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_CSLP_FW.Minor = Convert.ToUInt16(result[1]);
                    // LC pedals lock well (V3 only)
                    result = PedalsVersionInfo.SelectSingleNode("CSLP_LCK").InnerText.Split('.');
                    LATEST_CSLP_LCK_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_CSLP_LCK_FW.Minor = Convert.ToUInt16(result[1]);
                    // EP pedals v2
                    result = PedalsVersionInfo.SelectSingleNode("CSL_EP_V2").InnerText.Split('.');
                    LATEST_CSL_EP_V2_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_CSL_EP_V2_FW.Minor = Convert.ToUInt16(result[1]);
                    // Podium Pedals
                    result = PedalsVersionInfo.SelectSingleNode("PODIUMPEDALS").InnerText.Split('.');
                    LATEST_PODIUMPEDALS_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_PODIUMPEDALS_FW.Minor = Convert.ToUInt16(result[1]);
                    LATEST_PODIUMPEDALS_FW.Patch = Convert.ToUInt16(result[2]);
                    LATEST_PODIUMPEDALS_FW.Revision = Convert.ToUInt16(result[3]);
                }
                #endregion

                #region USB Adapter version
                XmlNode UsbAdapterVersionInfo = FwVersionXmlInfo.DocumentElement.SelectSingleNode("USBAdapter");
                if (null != UsbAdapterVersionInfo)
                {
                    // All three adapter entries are required and read as Major.Minor. Pedals,
                    // Shifter and Handbrake fill the fields that LatestFirmwareVersionUsbAdapter
                    // returns for product ids 6805, 6802 and 6803.
                    string[] result = UsbAdapterVersionInfo.SelectSingleNode("Pedals").InnerText.Split('.');
                    LATEST_CSUSB_P_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_CSUSB_P_FW.Minor = Convert.ToUInt16(result[1]);
                    result = UsbAdapterVersionInfo.SelectSingleNode("Shifter").InnerText.Split('.');
                    LATEST_CSUSB_GS_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_CSUSB_GS_FW.Minor = Convert.ToUInt16(result[1]);
                    result = UsbAdapterVersionInfo.SelectSingleNode("Handbrake").InnerText.Split('.');
                    LATEST_CSUSB_HB_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_CSUSB_HB_FW.Minor = Convert.ToUInt16(result[1]);
                }
                #endregion

                // Misc
                #region
                XmlNode MiscVersionInfo = FwVersionXmlInfo.DocumentElement.SelectSingleNode("Others");
                if (null != MiscVersionInfo)
                {
                    // WQR is a single Major for the default quick-release entry, and the three
                    // WQR_ entries are four-part, with WQR_CSDD stored in LATEST_WQR_P1920_FW. All
                    // four are required once Others exists.
                    LATEST_WQR_PDD_FW.Major = Convert.ToUInt16(MiscVersionInfo.SelectSingleNode("WQR").InnerText);
                    string[] result = MiscVersionInfo.SelectSingleNode("WQR_DDCSL").InnerText.Split('.');
                    LATEST_WQR_DDCSL_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_WQR_DDCSL_FW.Minor = Convert.ToUInt16(result[1]);
                    LATEST_WQR_DDCSL_FW.Patch = Convert.ToUInt16(result[2]);
                    LATEST_WQR_DDCSL_FW.Revision = Convert.ToUInt16(result[3]);
                    result = MiscVersionInfo.SelectSingleNode("WQR_CSDD").InnerText.Split('.');
                    LATEST_WQR_P1920_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_WQR_P1920_FW.Minor = Convert.ToUInt16(result[1]);
                    LATEST_WQR_P1920_FW.Patch = Convert.ToUInt16(result[2]);
                    LATEST_WQR_P1920_FW.Revision = Convert.ToUInt16(result[3]);
                    result = MiscVersionInfo.SelectSingleNode("WQR_PDD25").InnerText.Split('.');
                    LATEST_WQR_PDD25_FW.Major = Convert.ToUInt16(result[0]);
                    LATEST_WQR_PDD25_FW.Minor = Convert.ToUInt16(result[1]);
                    LATEST_WQR_PDD25_FW.Patch = Convert.ToUInt16(result[2]);
                    LATEST_WQR_PDD25_FW.Revision = Convert.ToUInt16(result[3]);
                }
                #endregion

                #region Dummy version
                // Runs last inside the try, so it is reached only after every section has loaded
                // without error.
                DUMMY_VER.Major = 0;
                DUMMY_VER.Minor = 0;
                DUMMY_VER.Patch = 0;
                DUMMY_VER.Revision = 0;
                DUMMY_VER.Status = 0;
                #endregion
            }
            catch (Exception Exc)
            {
                // The full exception text is logged and the exception swallowed, so the method
                // always returns normally.
                LogHelper.LogHelper.Instance.LogAsync("UtilFirmwareVersion::LatestFirmwareVersionRead error: " + Environment.NewLine + Exc.ToString(), true);
            }
        }

        #region
        /// <summary>
        /// Semantic versioning string format getter for wheel rim firmware version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static string SemanticVerStringFormatGet(FS_FIRMWARE_VERSION version)
        {
            string VersionString = string.Empty;
            if (0.0 < version.Minor || 0.0 < version.Patch || 0.0 < version.Revision)
            {
                VersionString = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Patch.ToString() + "." + version.Revision.ToString();
            }
            else
            {
                VersionString = version.Major.ToString();
            }
            return VersionString;
        }
        /// <summary>
        /// Check if old versioning format for wheel rim firmware version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static bool IsOldVersioningFormat(FS_FIRMWARE_VERSION version)
        {
            if (version.Major.ToString().Length > 1 ||
               (version.Minor == 0 && version.Patch == 0 && version.Revision == 0))
            {
                // old versioning format FW: 1, 12, 123, 1234
                return true;
            }
            return false;
        }
        /// <summary>
        /// USB peripheral string format getter for major & minor version only
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public static string UsbPeripheralVerStringFormatGet(FS_FIRMWARE_VERSION version)
        {
            return version.Major.ToString() + "." + version.Minor.ToString();
        }
        /// <summary>
        /// Firmware version checker for equal operator
        /// </summary>
        /// <param name="versionA"></param>
        /// <param name="versionB"></param>
        /// <returns></returns>
        public static bool IsVersionEqual(FS_FIRMWARE_VERSION versionA, FS_FIRMWARE_VERSION versionB)
        {
            // Unlike IsLatestFirmwareVersion, this also compares Status, so two versions with the
            // same four parts but different Status are not equal.
            if (versionA.Major == versionB.Major &&
               (versionA.Minor == versionB.Minor) &&
               (versionA.Patch == versionB.Patch) &&
               (versionA.Revision == versionB.Revision) &&
               (versionA.Status == versionB.Status))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
