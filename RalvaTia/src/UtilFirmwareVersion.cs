/*
 * Keeps the newest firmware version for each wheel base, motor, quick release, rim, button module,
 * pedal, shifter and USB adapter type in static fields. It fills those fields from versions.xml
 * and answers whether a device's installed version is current. LatestFirmwareVersionRead must run
 * first; until then the lookups return values never read from the file, and the string fields
 * return their coded defaults. The Latest... methods map SDK type codes to one of the fields. The
 * IsFirmware...Updated methods pass that value and the installed version to
 * IsLatestFirmwareVersion. Pedal, shifter and USB adapter versions stay dotted strings until a
 * comparison parses them.
 */
using JalnerioSdkDll;
using System;
using System.Windows;
using System.Xml;

namespace RalvaTia
{
    /// <summary>
    /// All state lives in the static fields at the end of the class, and only
    /// LatestFirmwareVersionRead writes them. Reading versions.xml again therefore changes the
    /// answer of every other method from then on.
    /// </summary>
    public static class UtilFirmwareVersion
    {
        /// <summary>
        /// The wheel type decides first, and BaseType is looked at only for GENERIC wheels.
        /// Example: GENERIC with PDD25PLUS returns the value read from the WheelBase/PDD25 node.
        /// GENERIC with CSDD or any unlisted base type returns the CSDD entry. DD10, DD10_PS4 and
        /// DD20 share the PDD entry. Every other wheel type gets the single-number BELT entry,
        /// which has only Major set.
        /// </summary>
        static public JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBase(uint WheelType, uint BaseType)
        {
            if ((JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DDCSL == WheelType) || (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO == WheelType))
            {
                return LATEST_WB_DDCSL_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                if ((JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDDPLUS == BaseType))
                {
                    return LATEST_WB_P1920_FW;
                }
                else if ((JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25 == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25PLUS == BaseType))
                {
                    return LATEST_WB_PDD25_FW;
                }
                else if ((JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATA == BaseType) || (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATAPS == BaseType))
                {
                    return LATEST_WB_MIATA_FW;
                }
                else
                {
                    return LATEST_WB_P1920_FW;
                }
            }
            else if ((JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 == WheelType) ||
                     (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10_PS4 == WheelType) ||
                     (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD20 == WheelType))
            {
                return LATEST_WB_FW_PDD;
            }
            else
            {
                return LATEST_WB_FW_BELT;
            }
        }

        /// <summary>
        /// The motor entry depends on the wheel type alone. DD10 and DD20 use EBLDC_DD, and DDCSL,
        /// GTDDPRO and GENERIC share EBLDC_DDCSL. Everything else, DD10_PS4 included, gets the
        /// single-number EBLDC value. IsFirmwareVersionWheelBaseMotorUpdated returns before calling
        /// this for the six GENERIC base types it lists.
        /// </summary>
        static public JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBaseMotor(uint WheelType)
        {
            if ((JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 == WheelType) ||
                     (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD20 == WheelType))
            {
                return LATEST_EBLDC_DD_FW;
            }
            else if ((JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DDCSL == WheelType) ||
                     (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO == WheelType))
            {
                return LATEST_EBLDC_DDCSL_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                return LATEST_EBLDC_DDCSL_FW;
            }
            else
            {
                return LATEST_EBLDC_FW;
            }
        }

        /// <summary>
        /// Chosen like the wheel base entry but without a MIATA branch, so GENERIC with MIATA or
        /// MIATAPS falls into the CSDD quick release entry. Every other wheel type besides DDCSL,
        /// GTDDPRO and GENERIC gets the single-number value read from the Others/WQR node.
        /// </summary>
        static public JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelBaseWQR(uint WheelType, uint BaseType)
        {
            if ((JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DDCSL == WheelType) || (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO == WheelType))
            {
                return LATEST_WQR_DDCSL_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                if ((JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDDPLUS == BaseType))
                {
                    return LATEST_WQR_P1920_FW;
                }
                else if ((JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25 == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25PLUS == BaseType))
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

        static public JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRim(uint RimType, JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFirmwareVersion, bool IsEufe)
        {
            if ((CurrentFirmwareVersion.Minor > 0) || (CurrentFirmwareVersion.Patch > 0) || (CurrentFirmwareVersion.Revision > 0) ||
                IsEufe || (RimType >= JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBENT))
            {
                if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2)
                {
                    return LATEST_Z_RFORMV2_FW;
                }
                else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.DDRGT)
                {
                    return LATEST_Z_DDGT_FW;
                }
                else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.GTSWX)
                {
                    return LATEST_Z_GTSWX_FW;
                }
                else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWFORMV3)
                {
                    // CSSWFORMV3, WHEELHUB and ARCEE appear only in this first stage. When the
                    // stage is not entered, these types end at DUMMY_VER below.
                    return LATEST_CSSWFORMV3_FW;
                }
                else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.WHEELHUB)
                {
                    return LATEST_WHEELHUB_FW;
                }
                else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.ARCEE)
                {
                    return LATEST_ARCEE_FW;
                }
            }

            // In the legacy table, CSLRMCLV1_1 maps to the entry read from the CSLRMCLV2 node.
            // PSWBENT appears only here, so whichever stage is taken it gets the four-part P1705
            // entry.
            if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL)
            {
                return LATEST_RMCL_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1)
            {
                return LATEST_RMCLV2_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2)
            {
                return LATEST_RFORMV2_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PHUB)
            {
                return LATEST_PHUB_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRWRC)
            {
                return LATEST_RWRC_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH)
            {
                return LATEST_RUH_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.DDRGT)
            {
                return LATEST_DDGT_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWBMWV2)
            {
                return LATEST_CSSWBMWV2_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWRS)
            {
                return LATEST_CSSWRS_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSUHV2)
            {
                return LATEST_CSUHV2_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWF1ESV2)
            {
                return LATEST_CSSWF1ESV2_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBMW)
            {
                return LATEST_PSWBMW_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBENT)
            {
                return LATEST_PSWBENT_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWPVGT)
            {
                return LATEST_PVGT_FW;
            }
            else if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLSWGT3)
            {
                return LATEST_CSLSWGT3_FW;
            }
            else 
            {
                // Unmatched rim types get DUMMY_VER, which is all zero once a read completes.
                // Against all zeros IsLatestFirmwareVersion reports any installed version as
                // current, because no part can be below zero.
                return DUMMY_VER;
            }
        }

        /// <summary>
        /// There is a single video entry, so no type argument is needed. The value comes from the
        /// optional P1705_VIDEO node.
        /// </summary>
        static public JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRimVideo()
        {
            return LATEST_PSWBENT_VIDEO_FW;
        }

        /// <summary>
        /// Only PBMR gets the four-part PBMR entry. Every other module code, not just PBME, gets
        /// the single-number PBME entry.
        /// </summary>
        static public JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWheelRimButtonModule(uint SteeringWheelModuleType)
        {
            if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
            {
                return LATEST_PBMR_FW;
            }
            else
            {
                return LATEST_PBME_FW;
            }
        }

        /// <summary>
        /// Returns the newest pedal version as a dotted string. The pedal type comes from the USB
        /// pedals when IsDevicePedalsViaUsbFound is set, and from the pedals reported through the
        /// wheel base otherwise. ANALOG, CSLEP and any unlisted type give "0.0".
        /// IsFirmwareVersionPedalsUpdated parses strings of this form.
        /// </summary>
        static public string LatestFirmwareVersionPedals(bool IsDevicePedalsViaUsbFound, uint WheelBasePedalsType, uint UsbPedalsType)
        {
            uint pedalsType = JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG;
            if (!IsDevicePedalsViaUsbFound)
            {
                pedalsType = WheelBasePedalsType;
            }
            else
            {
                pedalsType = UsbPedalsType;
            }

            string fwVer = "0.0";

            if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG == pedalsType)
            {
                fwVer = "0.0";
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == pedalsType)
            {
                fwVer = LATEST_CSPV3_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPLC == pedalsType)
            {
                fwVer = LATEST_CSLP_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLPLCK == pedalsType)
            {
                fwVer = LATEST_CSLP_LCK_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPV2 == pedalsType)
            {
                fwVer = LATEST_CSL_EP_V2_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEP == pedalsType)
            {
                fwVer = "0.0";
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS == pedalsType)
            {
                fwVer = LATEST_PODIUMPEDALS_FW;
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV4 == pedalsType)
            {
                fwVer = LATEST_CSPV4_FW;
            }

            // The logged type and version are those actually chosen, so the log shows which branch
            // a given device took.
            UtilLogger.Log("UtilFirmwareVersion::LatestFirmwareVersionPedals PedalsType:" + pedalsType + ", version:" + fwVer, true);

            return fwVer;
        }

        /// <summary>
        /// Only TRACKSPORT has an entry, and every other shifter type yields "0.0".
        /// IsFirmwareVersionUsbShifterUpdated never parses that value, because it compares only
        /// TRACKSPORT shifters.
        /// </summary>
        static public string LatestFirmwareVersionShifter(uint UsbShifterType)
        {
            string fwVer = "0.0";

            if (JalnerioSdkLibAdapter.FS_SHIFTERTYPE.FS_SHIFTERTYPE_TRACKSPORT == UsbShifterType)
            {
                fwVer = LATEST_TC_SHIFTER_FW;
            }

            UtilLogger.Log("UtilFirmwareVersion::LatestFirmwareVersionShifter ShifterType: " + UsbShifterType + ", version:" + fwVer, true);

            return fwVer;
        }

        /// <summary>
        /// Maps the USB product id to the USBAdapter entries: 6802 to the Shifter node, 6803 to
        /// Handbrake and 6805 to Pedals. Any other id yields "0.0". Each of the three stays at
        /// "1.0" until a USBAdapter section is read.
        /// </summary>
        static public string LatestFirmwareVersionUsbAdapter(int ProductId)
        {
            string fwVer = "0.0";

            if (6802 == ProductId)
            {
                fwVer = LATEST_CSUSB_GS_FW;
            }
            else if (6803 == ProductId)
            {
                fwVer = LATEST_CSUSB_HB_FW;
            }
            else if (6805 == ProductId)
            {
                fwVer = LATEST_CSUSB_P_FW;
            }

            UtilLogger.Log("UtilFirmwareVersion::LatestFirmwareVersionUsbAdapter ProductId:" + ProductId + ", version:" + fwVer, true);

            return fwVer;
        }

        /// <summary>
        /// Semantic versions get the full four-part comparison, and the Podium DD flag from
        /// UtilDevice enables the stricter rule for a higher Major. Non-semantic versions compare
        /// Major only. Example: a latest value of 5 makes an installed 5 or 6 current and 4 not
        /// current, whatever the other parts are.
        /// </summary>
        static public bool IsFirmwareVersionWheelBaseUpdated(
            uint WheelType,
            uint BaseType,
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFirmwareVersion,
            bool IsVersionSemantic
            )
        {
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionWheelBase(WheelType, BaseType);

            if (IsVersionSemantic)
            {
                return IsLatestFirmwareVersion(CurrentFirmwareVersion, LatestVersion, IsVersionSemantic, UtilDevice.IsWheelBasePodiumDD(BaseType, WheelType));
            }
            else
            {
                if (LatestVersion.Major <= CurrentFirmwareVersion.Major)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The six GENERIC base types listed first are reported current at once and never compared.
        /// Otherwise the motor's own version is compared with the motor entry, with the same
        /// semantic and Major-only split as the wheel base check.
        /// </summary>
        static public bool IsFirmwareVersionWheelBaseMotorUpdated(
            uint WheelType,
            uint BaseType,
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelBaseMotor,
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelBase,
            bool IsVersionSemantic
            )
        {
            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                if ((JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDDPLUS == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25 == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25PLUS == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATA == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATAPS == BaseType))
                {
                    return true;
                }
            }

            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionWheelBaseMotor(WheelType);

            if (IsVersionSemantic)
            {
                if ((CurrentFirmwareVersionWheelBase.Revision == 0) && (CurrentFirmwareVersionWheelBaseMotor.Revision > 0))
                {
                    return true;
                }
                return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelBaseMotor, LatestVersion, IsVersionSemantic, UtilDevice.IsWheelBasePodiumDD(BaseType, WheelType));
            }
            else
            {
                if (LatestVersion.Major <= CurrentFirmwareVersionWheelBaseMotor.Major)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// An all-zero version in semantic mode, or Major 0 in single-number mode, is reported as
        /// current, so such a quick release never shows as needing an update. Podium DD handling is
        /// always off here.
        /// </summary>
        static public bool IsFirmwareVersionWheelBaseWQRUpdated(
            uint WheelType,
            uint BaseType,
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelBaseWQR,
            bool IsVersionSemantic
            )
        {
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestVersion = LatestFirmwareVersionWheelBaseWQR(WheelType, BaseType);

            if (IsVersionSemantic)
            {
                if ((CurrentFirmwareVersionWheelBaseWQR.Major == 0) &&
                    (CurrentFirmwareVersionWheelBaseWQR.Minor == 0) &&
                    (CurrentFirmwareVersionWheelBaseWQR.Revision == 0) &&
                    (CurrentFirmwareVersionWheelBaseWQR.Patch == 0))
                {
                    return true;
                }
                return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelBaseWQR, LatestVersion, IsVersionSemantic, false);
            }
            else
            {
                if(CurrentFirmwareVersionWheelBaseWQR.Major == 0)
                {
                    return true;
                }
                if (LatestVersion.Major <= CurrentFirmwareVersionWheelBaseWQR.Major)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Rims of types CSSWBMWV2, CSSWRS, CSUHV2 and CSSWF1ESV2 that report Major 41 or 42 are
        /// reported as not current before any other check. An all-zero version counts as current.
        /// </summary>
        static public bool IsFirmwareVersionWheelRimUpdated(
            uint BaseType,
            uint RimType,
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelRim,
            bool IsEufe
            )
        {
            if ((RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWBMWV2) ||
                (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWRS) ||
                (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSUHV2) ||
                (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWF1ESV2) )
            {
                if ((41 == CurrentFirmwareVersionWheelRim.Major) ||
                    (42 == CurrentFirmwareVersionWheelRim.Major))
                {
                    return false;
                }
            }

            if ((CurrentFirmwareVersionWheelRim.Major == 0) && (CurrentFirmwareVersionWheelRim.Minor == 0) && (CurrentFirmwareVersionWheelRim.Patch == 0) && (CurrentFirmwareVersionWheelRim.Revision == 0))
            {
                 return true; 
            }

            // The installed version is passed into the lookup as well, so its Minor, Patch and
            // Revision also decide which table LatestFirmwareVersionWheelRim reads. IsEufe is
            // passed as the semantic flag. The Podium DD flag is false, and
            // IsLatestFirmwareVersion reads the semantic flag only when that flag is set.
            return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelRim, LatestFirmwareVersionWheelRim(RimType, CurrentFirmwareVersionWheelRim, IsEufe), IsEufe, false);
        }

        /// <summary>
        /// Full four-part comparison against the P1705_VIDEO entry. The Podium DD flag is false, so
        /// the true passed as the semantic flag does not change the outcome.
        /// </summary>
        static public bool IsFirmwareVersionWheelRimVideoUpdated(JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelRimVideo)
        {
            return IsLatestFirmwareVersion(FirmwareVersionWheelRimVideo, LatestFirmwareVersionWheelRimVideo(), true, false);
        }

        /// <summary>
        /// The result starts at true, so module types other than PBME and PBMR are reported as
        /// current. PBME compares Major only against its single-number entry. PBMR runs the full
        /// four-part comparison.
        /// </summary>
        static public bool IsFirmwareVersionWheelRimButtonModuleUpdated(uint SteeringWheelModuleType, JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION FirmwareVersionWheelRimButtonModule)
        {
            bool IsFirmwareVersionWheelRimButtonModuleUpdated = true;
            if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBME == SteeringWheelModuleType)
            {
                IsFirmwareVersionWheelRimButtonModuleUpdated = (LATEST_PBME_FW.Major <= FirmwareVersionWheelRimButtonModule.Major);
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
            {
                // A non-zero Revision sets IsEufe, but with the Podium DD flag false this does not
                // alter the comparison.
                bool IsEufe = ((FirmwareVersionWheelRimButtonModule.Revision) > 0) ? true : false;
                IsFirmwareVersionWheelRimButtonModuleUpdated = IsLatestFirmwareVersion(FirmwareVersionWheelRimButtonModule, LatestFirmwareVersionWheelRimButtonModule(SteeringWheelModuleType), IsEufe, false);
            }
            return IsFirmwareVersionWheelRimButtonModuleUpdated;
        }

        static public bool IsFirmwareVersionPedalsUpdated(uint PedalsType, bool IsDevicePedalsViaUsbFound, string LatestFwVersionPedals, JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFwVersionPedals)
        {
            bool IsFirmwareVersionPedalsUpdated = true;

            if (IsDevicePedalsViaUsbFound)
            {
                if( (PedalsType == JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS) ||
                    (PedalsType == JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV4) )
                {
                    // A string with fewer than four parts is only logged, and the result stays
                    // true; "0.0", the default before CSPV4 or PODIUMPEDALS is read, is one such
                    // string. Convert.ToUInt16 throws FormatException or OverflowException on a
                    // part that is not a number from 0 to 65535, and nothing in this method
                    // catches it.
                    string[] subStr = LatestFwVersionPedals.Split('.');
                    if (4 <= subStr.Length)
                    {
                        JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION latestVersion = new JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();
                        latestVersion.Major      = Convert.ToUInt16(subStr[0]);
                        latestVersion.Minor      = Convert.ToUInt16(subStr[1]);
                        latestVersion.Patch      = Convert.ToUInt16(subStr[2]);
                        latestVersion.Revision   = Convert.ToUInt16(subStr[3]);

                        IsFirmwareVersionPedalsUpdated = IsLatestFirmwareVersion(CurrentFwVersionPedals, latestVersion, false, false);
                    } 
                    else
                    {
                        UtilLogger.Log("UtilFirmwareVersion::IsFirmwareVersionPedalsUpdated LatestFwVersionPedals: " + LatestFwVersionPedals, true);
                    }
                }
                else
                {
                    // Parts after the second are ignored, so "2.3.7" is compared as 2.3.0.0.
                    string[] subStr = LatestFwVersionPedals.Split('.');
                    if (2 <= subStr.Length)
                    {
                        JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION latestVersion = new JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();
                        latestVersion.Major = Convert.ToUInt16(subStr[0]);
                        latestVersion.Minor = Convert.ToUInt16(subStr[1]);
                        latestVersion.Patch = 0;
                        latestVersion.Revision = 0;

                        IsFirmwareVersionPedalsUpdated = IsLatestFirmwareVersion(CurrentFwVersionPedals, latestVersion, false, false);
                    }
                    else
                    {
                        UtilLogger.Log("UtilFirmwareVersion::IsFirmwareVersionPedalsUpdated LatestFwVersionPedals: " + LatestFwVersionPedals, true);
                    }
                }
            }

            return IsFirmwareVersionPedalsUpdated;
        }

        /// <summary>
        /// Works like the pedal check. Shifters not found via USB, and USB shifters other than
        /// TRACKSPORT, are reported current. The latest string must have four parts. The "0.0"
        /// default is only logged and leaves the result true.
        /// </summary>
        static public bool IsFirmwareVersionUsbShifterUpdated(uint ShifterType, bool IsDeviceShifterViaUsbFound, string LatestFwVersionShifter, JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFwVersionShifter)
        {
            bool IsFirmwareVersionShifterUpdated = true;

            if (IsDeviceShifterViaUsbFound)
            {
                if (ShifterType == JalnerioSdkLibAdapter.FS_SHIFTERTYPE.FS_SHIFTERTYPE_TRACKSPORT)
                {
                    string[] subStr = LatestFwVersionShifter.Split('.');
                    if (4 <= subStr.Length)
                    {
                        JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION latestVersion = new JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();
                        latestVersion.Major = Convert.ToUInt16(subStr[0]);
                        latestVersion.Minor = Convert.ToUInt16(subStr[1]);
                        latestVersion.Patch = Convert.ToUInt16(subStr[2]);
                        latestVersion.Revision = Convert.ToUInt16(subStr[3]);

                        IsFirmwareVersionShifterUpdated = IsLatestFirmwareVersion(CurrentFwVersionShifter, latestVersion, false, false);
                    }
                    else
                    {
                        UtilLogger.Log("UtilFirmwareVersion::IsFirmwareVersionShifterUpdated LatestFwVersionShifter: " + LatestFwVersionShifter, true);
                    }
                }
            }

            return IsFirmwareVersionShifterUpdated;
        }

        static public bool IsFirmwareVersionUsbAdapterUpdated(int ProductId, string LatestFwVersionUsbAdapter, JalnerioSdkLibAdapter.FS_DEVICE_INFO DeviceUsbAdapterInfo)
        {
            bool IsFirmwareVersionSUsbAdapterUpdated = true;

            string[] subStr = LatestFwVersionUsbAdapter.Split('.');
            if (2 <= subStr.Length)
            {
                JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION latestVersion = new JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();
                latestVersion.Major = Convert.ToUInt16(subStr[0]);
                latestVersion.Minor = Convert.ToUInt16(subStr[1]);
                latestVersion.Patch = 0;
                latestVersion.Revision = 0;

                IsFirmwareVersionSUsbAdapterUpdated = IsLatestFirmwareVersion(DeviceUsbAdapterInfo.FirmwareVersion, latestVersion, false, false);
            }
            else
            {
                UtilLogger.Log("UtilFirmwareVersion::IsFirmwareVersionPedalsUpdated LatestFwVersionUsbAdapter: " + LatestFwVersionUsbAdapter, true);
            }

            return IsFirmwareVersionSUsbAdapterUpdated;
        }

        static public bool IsLatestFirmwareVersion(JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentVersion, JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestVersion, bool IsSemanticVersion, bool IsWheelBasePodiumDD = false)
        {
            if (CurrentVersion.Major < LatestVersion.Major)
                return false;

            if (CurrentVersion.Major > LatestVersion.Major)
            {
                return !IsWheelBasePodiumDD || !IsSemanticVersion || (CurrentVersion.Revision != 0);
            }
            else if (CurrentVersion.Major == LatestVersion.Major)
            {
                if (CurrentVersion.Minor < LatestVersion.Minor)
                    return false;

                if (CurrentVersion.Minor > LatestVersion.Minor)
                    return true;
                else if (CurrentVersion.Minor == LatestVersion.Minor)
                {
                    if (CurrentVersion.Patch < LatestVersion.Patch)
                        return false;

                    if (CurrentVersion.Patch > LatestVersion.Patch)
                        return true;
                    else if (CurrentVersion.Patch == LatestVersion.Patch)
                    {
                        // When Major, Minor and Patch are equal, an equal or higher Revision
                        // counts as current.
                        if (CurrentVersion.Revision < LatestVersion.Revision)
                            return false;
                        return true;
                    }
                }
            }
            return true;
        }

        static public bool IsFirstSemanticVersionedFirmware(JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION Version)
        {
            if ((Version.Major == 1) &&
                (Version.Minor == 0) &&
                (Version.Patch == 0) &&
                (Version.Revision == 1))
            {
                return true;
            }
            return false;
        }

        static public bool IsQRUpdateAllowed(uint WheelType, uint BaseType, JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION CurrentFirmwareVersionWheelBase)
        {
            JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LatestFirmwareVersionWhileRange = new JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION();            

            // Each branch that compares overwrites all four parts, so these zeros are never used
            // in a comparison.
            LatestFirmwareVersionWhileRange.Major    = 0;
            LatestFirmwareVersionWhileRange.Minor    = 0;
            LatestFirmwareVersionWhileRange.Patch    = 0;
            LatestFirmwareVersionWhileRange.Revision = 0;

            if ((JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DDCSL == WheelType) ||
                (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO == WheelType))
            {
                LatestFirmwareVersionWhileRange.Major = 1;
                LatestFirmwareVersionWhileRange.Minor = 1;
                LatestFirmwareVersionWhileRange.Patch = 9;
                LatestFirmwareVersionWhileRange.Revision = 1;

                // The Podium DD flag keeps its default of false, so the semantic flag passed here
                // does not change the result.
                return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelBase, LatestFirmwareVersionWhileRange, true);
            }
            else if ((JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 == WheelType) || 
                     (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD20 == WheelType) ||
                     (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10_PS4 == WheelType))
            {
                LatestFirmwareVersionWhileRange.Major = 3;
                LatestFirmwareVersionWhileRange.Minor = 0;
                LatestFirmwareVersionWhileRange.Patch = 2;
                LatestFirmwareVersionWhileRange.Revision = 1;
                
                return IsLatestFirmwareVersion(CurrentFirmwareVersionWheelBase, LatestFirmwareVersionWhileRange, true);
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                if ((JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDDPLUS == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25 == BaseType) ||
                        (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25PLUS == BaseType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads versions.xml by relative file name and fills every static field in a fixed order
        /// inside one try block. An error stops reading at that point. Fields already read keep
        /// their new values, later fields keep their previous values, and DUMMY_VER is not set.
        /// Errors are logged and shown, never rethrown, so the caller cannot tell from the call
        /// whether reading succeeded.
        /// </summary>
        static public void LatestFirmwareVersionRead()
        {
            try
            {
                XmlDocument iDoc = new XmlDocument();
                iDoc.Load("versions.xml");

                // WB
                XmlNode iRootWb = iDoc.DocumentElement.SelectSingleNode("WheelBase");

                // Pre semantic versioned firmware
                LATEST_WB_FW_BELT.Major = Convert.ToUInt16(iRootWb.SelectSingleNode("BELT").InnerText);

                string[] subStrWbPdd = iRootWb.SelectSingleNode("PDD").InnerText.Split('.');
                LATEST_WB_FW_PDD.Major    = Convert.ToUInt16(subStrWbPdd[0]);
                LATEST_WB_FW_PDD.Minor    = Convert.ToUInt16(subStrWbPdd[1]);
                LATEST_WB_FW_PDD.Patch    = Convert.ToUInt16(subStrWbPdd[2]);
                LATEST_WB_FW_PDD.Revision = Convert.ToUInt16(subStrWbPdd[3]);

                // CSLDD feeds the entry used for DDCSL and GTDDPRO wheels. CSDD feeds the entry
                // that GENERIC bases default to.
                string[] subStrWbDdcsl = iRootWb.SelectSingleNode("CSLDD").InnerText.Split('.');
                LATEST_WB_DDCSL_FW.Major    = Convert.ToUInt16(subStrWbDdcsl[0]);
                LATEST_WB_DDCSL_FW.Minor    = Convert.ToUInt16(subStrWbDdcsl[1]);
                LATEST_WB_DDCSL_FW.Patch    = Convert.ToUInt16(subStrWbDdcsl[2]);
                LATEST_WB_DDCSL_FW.Revision = Convert.ToUInt16(subStrWbDdcsl[3]);

                string[] subStrWbP1920 = iRootWb.SelectSingleNode("CSDD").InnerText.Split('.');
                LATEST_WB_P1920_FW.Major    = Convert.ToUInt16(subStrWbP1920[0]);
                LATEST_WB_P1920_FW.Minor    = Convert.ToUInt16(subStrWbP1920[1]);
                LATEST_WB_P1920_FW.Patch    = Convert.ToUInt16(subStrWbP1920[2]);
                LATEST_WB_P1920_FW.Revision = Convert.ToUInt16(subStrWbP1920[3]);

                string[] subStrWbPdd25 = iRootWb.SelectSingleNode("PDD25").InnerText.Split('.');
                LATEST_WB_PDD25_FW.Major    = Convert.ToUInt16(subStrWbPdd25[0]);
                LATEST_WB_PDD25_FW.Minor    = Convert.ToUInt16(subStrWbPdd25[1]);
                LATEST_WB_PDD25_FW.Patch    = Convert.ToUInt16(subStrWbPdd25[2]);
                LATEST_WB_PDD25_FW.Revision = Convert.ToUInt16(subStrWbPdd25[3]);

                // MIATA is optional. When it is absent, the MIATA entry keeps its previous value
                // and is still returned for MIATA and MIATAPS bases.
                if(null != iRootWb.SelectSingleNode("MIATA"))
                {
                    string[] subStrWbMiata = iRootWb.SelectSingleNode("MIATA").InnerText.Split('.');
                    LATEST_WB_MIATA_FW.Major = Convert.ToUInt16(subStrWbMiata[0]);
                    LATEST_WB_MIATA_FW.Minor = Convert.ToUInt16(subStrWbMiata[1]);
                    LATEST_WB_MIATA_FW.Patch = Convert.ToUInt16(subStrWbMiata[2]);
                    LATEST_WB_MIATA_FW.Revision = Convert.ToUInt16(subStrWbMiata[3]);
                }

                // WBMotor
                XmlNode iRootWbm = iDoc.DocumentElement.SelectSingleNode("WheelBaseMotor");

                // Pre semantic versioned firmware
                LATEST_EBLDC_FW.Major = Convert.ToUInt16(iRootWbm.SelectSingleNode("EBLDC").InnerText);

                // EBLDC_DD and EBLDC_DDCSL are required four-part values, read just like the
                // WheelBase ones.
                string[] subStrWbmDD = iRootWbm.SelectSingleNode("EBLDC_DD").InnerText.Split('.');
                LATEST_EBLDC_DD_FW.Major    = Convert.ToUInt16(subStrWbmDD[0]);
                LATEST_EBLDC_DD_FW.Minor    = Convert.ToUInt16(subStrWbmDD[1]);
                LATEST_EBLDC_DD_FW.Patch    = Convert.ToUInt16(subStrWbmDD[2]);
                LATEST_EBLDC_DD_FW.Revision = Convert.ToUInt16(subStrWbmDD[3]);

                string[] subStrWbmDDcsl = iRootWbm.SelectSingleNode("EBLDC_DDCSL").InnerText.Split('.');
                LATEST_EBLDC_DDCSL_FW.Major    = Convert.ToUInt16(subStrWbmDDcsl[0]);
                LATEST_EBLDC_DDCSL_FW.Minor    = Convert.ToUInt16(subStrWbmDDcsl[1]);
                LATEST_EBLDC_DDCSL_FW.Patch    = Convert.ToUInt16(subStrWbmDDcsl[2]);
                LATEST_EBLDC_DDCSL_FW.Revision = Convert.ToUInt16(subStrWbmDDcsl[3]);

                
                // Rim
                XmlNode iRootRim = iDoc.DocumentElement.SelectSingleNode("SteeringWheels");

                // Pre semantic versioned firmware
                LATEST_RMCL_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("CSLRMCL").InnerText);
                // The single-number rim nodes are all required, and a dotted value in one of them
                // throws FormatException. CSLRMCLV2 feeds the entry returned for the CSLRMCLV1_1
                // rim type.
                LATEST_RMCLV2_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("CSLRMCLV2").InnerText);
                LATEST_RFORMV2_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("CSWRFORMV2").InnerText);
                LATEST_PHUB_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("PHUB").InnerText);
                // PBME is read from the SteeringWheels section even though it is a button module
                // entry.
                LATEST_PBME_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("PBME").InnerText);
                LATEST_RWRC_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("CSLRWRC").InnerText);
                LATEST_RUH_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("CSLRUH").InnerText);
                LATEST_CSLSWGT3_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("CSLSWGT3").InnerText);
                // The node names differ from the field names here: P2013 feeds CSSWRS, P2014
                // CSSWBMWV2, P2015 CSUHV2 and P2017 CSSWF1ESV2.
                LATEST_CSSWRS_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("P2013").InnerText);
                LATEST_CSSWBMWV2_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("P2014").InnerText);
                LATEST_CSUHV2_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("P2015").InnerText);
                LATEST_CSSWF1ESV2_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("P2017").InnerText);                
                LATEST_DDGT_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("DDGT").InnerText);
                LATEST_PSWBMW_FW.Major = Convert.ToUInt16(iRootRim.SelectSingleNode("PSWBMW").InnerText);                
                
                // The four-part rim nodes from here on are optional. When a node is absent, its
                // field keeps its previous value. P1705 feeds the PSWBENT entry.
                if (null != iRootRim.SelectSingleNode("P1705"))
                {
                    string[] subStrWbElites = iRootRim.SelectSingleNode("P1705").InnerText.Split('.');
                    LATEST_PSWBENT_FW.Major = Convert.ToUInt16(subStrWbElites[0]);
                    LATEST_PSWBENT_FW.Minor = Convert.ToUInt16(subStrWbElites[1]);
                    LATEST_PSWBENT_FW.Patch = Convert.ToUInt16(subStrWbElites[2]);
                    LATEST_PSWBENT_FW.Revision = Convert.ToUInt16(subStrWbElites[3]);
                }

                if (null != iRootRim.SelectSingleNode("P1705_VIDEO"))
                {
                    string[] subStrWbElitesVideo = iRootRim.SelectSingleNode("P1705_VIDEO").InnerText.Split('.');
                    LATEST_PSWBENT_VIDEO_FW.Major = Convert.ToUInt16(subStrWbElitesVideo[0]);
                    LATEST_PSWBENT_VIDEO_FW.Minor = Convert.ToUInt16(subStrWbElitesVideo[1]);
                    LATEST_PSWBENT_VIDEO_FW.Patch = Convert.ToUInt16(subStrWbElitesVideo[2]);
                    LATEST_PSWBENT_VIDEO_FW.Revision = Convert.ToUInt16(subStrWbElitesVideo[3]);
                }

                // ZFORMV2, ZDDGT and GTSWX feed the four-part CSWRFORMV2, DDRGT and GTSWX entries
                // chosen in the first stage of LatestFirmwareVersionWheelRim.
                if (null != iRootRim.SelectSingleNode("ZFORMV2"))
                {
                    string[] zformv2 = iRootRim.SelectSingleNode("ZFORMV2").InnerText.Split('.');
                    LATEST_Z_RFORMV2_FW.Major = Convert.ToUInt16(zformv2[0]);
                    LATEST_Z_RFORMV2_FW.Minor = Convert.ToUInt16(zformv2[1]);
                    LATEST_Z_RFORMV2_FW.Patch = Convert.ToUInt16(zformv2[2]);
                    LATEST_Z_RFORMV2_FW.Revision = Convert.ToUInt16(zformv2[3]);
                }                
                if (null != iRootRim.SelectSingleNode("ZDDGT"))
                {
                    string[] zddgt = iRootRim.SelectSingleNode("ZDDGT").InnerText.Split('.');
                    LATEST_Z_DDGT_FW.Major = Convert.ToUInt16(zddgt[0]);
                    LATEST_Z_DDGT_FW.Minor = Convert.ToUInt16(zddgt[1]);
                    LATEST_Z_DDGT_FW.Patch = Convert.ToUInt16(zddgt[2]);
                    LATEST_Z_DDGT_FW.Revision = Convert.ToUInt16(zddgt[3]);
                }
                if (null != iRootRim.SelectSingleNode("GTSWX"))
                {
                    string[] gtswx = iRootRim.SelectSingleNode("GTSWX").InnerText.Split('.');
                    LATEST_Z_GTSWX_FW.Major = Convert.ToUInt16(gtswx[0]);
                    LATEST_Z_GTSWX_FW.Minor = Convert.ToUInt16(gtswx[1]);
                    LATEST_Z_GTSWX_FW.Patch = Convert.ToUInt16(gtswx[2]);
                    LATEST_Z_GTSWX_FW.Revision = Convert.ToUInt16(gtswx[3]);
                }                
                // PBMR is the four-part button module entry used by
                // LatestFirmwareVersionWheelRimButtonModule.
                if (null != iRootRim.SelectSingleNode("PBMR"))
                {
                    string[] pbmr = iRootRim.SelectSingleNode("PBMR").InnerText.Split('.');
                    LATEST_PBMR_FW.Major = Convert.ToUInt16(pbmr[0]);
                    LATEST_PBMR_FW.Minor = Convert.ToUInt16(pbmr[1]);
                    LATEST_PBMR_FW.Patch = Convert.ToUInt16(pbmr[2]);
                    LATEST_PBMR_FW.Revision = Convert.ToUInt16(pbmr[3]);
                }

                if (null != iRootRim.SelectSingleNode("PVGT"))
                {
                    string[] FwVer = iRootRim.SelectSingleNode("PVGT").InnerText.Split('.');
                    LATEST_PVGT_FW.Major = Convert.ToUInt16(FwVer[0]);
                    LATEST_PVGT_FW.Minor = Convert.ToUInt16(FwVer[1]);
                    LATEST_PVGT_FW.Patch = Convert.ToUInt16(FwVer[2]);
                    LATEST_PVGT_FW.Revision = Convert.ToUInt16(FwVer[3]);
                }

                if (null != iRootRim.SelectSingleNode("CSSWFORMV3"))
                {
                    string[] FwVer = iRootRim.SelectSingleNode("CSSWFORMV3").InnerText.Split('.');
                    LATEST_CSSWFORMV3_FW.Major = Convert.ToUInt16(FwVer[0]);
                    LATEST_CSSWFORMV3_FW.Minor = Convert.ToUInt16(FwVer[1]);
                    LATEST_CSSWFORMV3_FW.Patch = Convert.ToUInt16(FwVer[2]);
                    LATEST_CSSWFORMV3_FW.Revision = Convert.ToUInt16(FwVer[3]);
                }

                if (null != iRootRim.SelectSingleNode("WHEELHUB"))
                {
                    string[] FwVer = iRootRim.SelectSingleNode("WHEELHUB").InnerText.Split('.');
                    LATEST_WHEELHUB_FW.Major = Convert.ToUInt16(FwVer[0]);
                    LATEST_WHEELHUB_FW.Minor = Convert.ToUInt16(FwVer[1]);
                    LATEST_WHEELHUB_FW.Patch = Convert.ToUInt16(FwVer[2]);
                    LATEST_WHEELHUB_FW.Revision = Convert.ToUInt16(FwVer[3]);
                }

                if (null != iRootRim.SelectSingleNode("ARCEE"))
                {
                    string[] FwVer = iRootRim.SelectSingleNode("ARCEE").InnerText.Split('.');
                    LATEST_ARCEE_FW.Major = Convert.ToUInt16(FwVer[0]);
                    LATEST_ARCEE_FW.Minor = Convert.ToUInt16(FwVer[1]);
                    LATEST_ARCEE_FW.Patch = Convert.ToUInt16(FwVer[2]);
                    LATEST_ARCEE_FW.Revision = Convert.ToUInt16(FwVer[3]);
                }

                // Pedal
                XmlNode iRootPedal = iDoc.DocumentElement.SelectSingleNode("Pedals");
                // The Pedals section is optional. Inside it the first five nodes are required and
                // CSPV4 is optional. Values are stored unparsed, so a malformed value causes an
                // error only later, when IsFirmwareVersionPedalsUpdated converts it.
                if (iRootPedal != null)
                {
                    // Pre semantic versioned firmware
                    LATEST_CSPV3_FW = Convert.ToString(iRootPedal.SelectSingleNode("CSPV3").InnerText);
                    LATEST_CSLP_FW = Convert.ToString(iRootPedal.SelectSingleNode("CSLEPLC").InnerText);
                    LATEST_CSLP_LCK_FW = Convert.ToString(iRootPedal.SelectSingleNode("CSLP_LCK").InnerText);
                    LATEST_CSL_EP_V2_FW = Convert.ToString(iRootPedal.SelectSingleNode("CSL_EP_V2").InnerText);
                    LATEST_PODIUMPEDALS_FW = Convert.ToString(iRootPedal.SelectSingleNode("PODIUMPEDALS").InnerText);

                    if (iRootPedal.SelectSingleNode("CSPV4") != null)
                    {
                        LATEST_CSPV4_FW = Convert.ToString(iRootPedal.SelectSingleNode("CSPV4").InnerText);
                    }
                }

                // Shifter
                XmlNode iRootShifter = iDoc.DocumentElement.SelectSingleNode("Shifter");
                // The Shifter section is optional, but TRACKSPORT is required once the section
                // exists.
                if (iRootShifter != null)
                {
                    LATEST_TC_SHIFTER_FW          = Convert.ToString(iRootShifter.SelectSingleNode("TRACKSPORT").InnerText);
                }

                //USB adapter
                XmlNode iRootPUSBvrd = iDoc.DocumentElement.SelectSingleNode("USBAdapter");
                if (iRootPUSBvrd != null)
                {
                    // These three values are returned by LatestFirmwareVersionUsbAdapter for
                    // product ids 6805, 6802 and 6803 respectively.
                    LATEST_CSUSB_P_FW = Convert.ToString(iRootPUSBvrd.SelectSingleNode("Pedals").InnerText);
                    LATEST_CSUSB_GS_FW = Convert.ToString(iRootPUSBvrd.SelectSingleNode("Shifter").InnerText);
                    LATEST_CSUSB_HB_FW = Convert.ToString(iRootPUSBvrd.SelectSingleNode("Handbrake").InnerText);
                }

                // Other
                XmlNode iRootOthers = iDoc.DocumentElement.SelectSingleNode("Others");
                if (iRootOthers != null)
                {
                    // WQR is the single-number quick release value for wheel types that are not
                    // DDCSL, GTDDPRO or GENERIC. The three nodes after it are required four-part
                    // values, and WQR_CSDD feeds the default GENERIC entry.
                    LATEST_WQR_PDD_FW.Major = Convert.ToUInt16(iRootOthers.SelectSingleNode("WQR").InnerText);

                    string[] WQR_DDCSL    = iRootOthers.SelectSingleNode("WQR_DDCSL").InnerText.Split('.');
                    LATEST_WQR_DDCSL_FW.Major    = Convert.ToUInt16(WQR_DDCSL[0]);
                    LATEST_WQR_DDCSL_FW.Minor    = Convert.ToUInt16(WQR_DDCSL[1]);
                    LATEST_WQR_DDCSL_FW.Patch    = Convert.ToUInt16(WQR_DDCSL[2]);
                    LATEST_WQR_DDCSL_FW.Revision = Convert.ToUInt16(WQR_DDCSL[3]);

                    string[] WQR_P1920    = iRootOthers.SelectSingleNode("WQR_CSDD").InnerText.Split('.');
                    LATEST_WQR_P1920_FW.Major    = Convert.ToUInt16(WQR_P1920[0]);
                    LATEST_WQR_P1920_FW.Minor    = Convert.ToUInt16(WQR_P1920[1]);
                    LATEST_WQR_P1920_FW.Patch    = Convert.ToUInt16(WQR_P1920[2]);
                    LATEST_WQR_P1920_FW.Revision = Convert.ToUInt16(WQR_P1920[3]);

                    string[] WQR_PDD25    = iRootOthers.SelectSingleNode("WQR_PDD25").InnerText.Split('.');
                    LATEST_WQR_PDD25_FW.Major    = Convert.ToUInt16(WQR_PDD25[0]);
                    LATEST_WQR_PDD25_FW.Minor    = Convert.ToUInt16(WQR_PDD25[1]);
                    LATEST_WQR_PDD25_FW.Patch    = Convert.ToUInt16(WQR_PDD25[2]);
                    LATEST_WQR_PDD25_FW.Revision = Convert.ToUInt16(WQR_PDD25[3]);                    
                }

                // DUMMY_VER is zeroed last, Status included, so only a read that reaches this
                // point sets it to all zeros.
                DUMMY_VER.Major = 0;
                DUMMY_VER.Minor = 0;
                DUMMY_VER.Patch = 0;
                DUMMY_VER.Revision = 0;
                DUMMY_VER.Status = 0;
            }
            catch (Exception e)
            {
                UtilLogger.Log("UtilFirmwareVersion::LatestFirmwareVersionRead error: " + Environment.NewLine + e.ToString(), true);

                // MessageBox.Show is modal, so the calling thread waits here until the user closes
                // the box.
                MessageBox.Show("A problem has been encountered while reading versions.xml!" + Environment.NewLine
                    + "Please contact JALNERIO support for help.",
                    "RalvaTia",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        // Latest FW versions
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WB_FW_BELT;
        /// <summary>
        /// Four-part entries are filled only by a read that reaches their node.
        /// </summary>
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WB_FW_PDD;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WB_DDCSL_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WB_P1920_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WB_PDD25_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WB_MIATA_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_EBLDC_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_EBLDC_DD_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_EBLDC_DDCSL_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_RMCL_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_RMCLV2_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_RFORMV2_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_PHUB_FW;
        /// <summary>
        /// PBME holds only Major, and IsFirmwareVersionWheelRimButtonModuleUpdated compares it on
        /// Major alone.
        /// </summary>
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_PBME_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_PBMR_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_RWRC_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_RUH_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_DDGT_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_CSLSWGT3_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_CSSWRS_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_CSSWBMWV2_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_CSUHV2_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_CSSWF1ESV2_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_PSWBENT_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_PSWBENT_VIDEO_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_PSWBMW_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_Z_RFORMV2_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_Z_DDGT_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_Z_GTSWX_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_PVGT_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_CSSWFORMV3_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WHEELHUB_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_ARCEE_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WQR_PDD_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WQR_DDCSL_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WQR_P1920_FW;
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION LATEST_WQR_PDD25_FW;
        /// <summary>
        /// DUMMY_VER is returned for rim types with no entry. It is set only at the end of a
        /// successful read.
        /// </summary>
        static JalnerioSdkLibAdapter.FS_FIRMWARE_VERSION DUMMY_VER;
        static string LATEST_CSUSB_P_FW = "1.0";
        static string LATEST_CSUSB_GS_FW = "1.0";
        static string LATEST_CSUSB_HB_FW = "1.0";
        static string LATEST_CSPV3_FW = "1.0";
        static string LATEST_CSLP_FW = "1.0";
        static string LATEST_CSLP_LCK_FW = "1.0";
        static string LATEST_CSL_EP_V2_FW = "1.0";
        /// <summary>
        /// These "0.0" defaults have too few parts for the four-part pedal and shifter checks,
        /// which then log the string and report current.
        /// </summary>
        static string LATEST_PODIUMPEDALS_FW = "0.0";
        static string LATEST_CSPV4_FW = "0.0";
        static string LATEST_TC_SHIFTER_FW = "0.0";
    }
}
