/*
 * Maps the numeric type codes reported by the device SDK adapter to yes/no connection answers,
 * display names and relative image paths for the peripheral views. Every method is static and
 * keeps no state, so the methods can be called in any order and as often as needed. Most answers
 * come from fixed comparisons against the adapter's constant groups, while the product names come
 * from adapter calls that fill a preallocated string. Three pedal methods share the same source
 * rule: when pedals were found over USB the USB type code is used, otherwise the type reported
 * through the wheel base.
 */
using System;
using JalnerioSdkDll;

namespace RalvaTia
{
    /// <summary>
    /// Stateless collection of lookups; apart from the adapter calls for names and the direct-drive
    /// check, each result depends only on the arguments passed in.
    /// </summary>
    public static class UtilDevice
    {
        /// <summary>
        /// Returns true only for the two FS_WHEEL_SWTYPE values tested below; every other rim code,
        /// including unknown ones, gives false.
        /// </summary>
        public static Boolean IsSteeringWheelUpdateViaUsb( uint RimType)
        {
            if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBMW ||
                RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBENT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A rim counts as connected when its code lies strictly between the UNKNOWN and MAX bounds
        /// of FS_WHEEL_SWTYPE.
        /// </summary>
        public static Boolean IsWheelRimConnected(uint RimType)
        {
            // Both bounds are exclusive, so a code equal to UNKNOWN or equal to MAX gives false,
            // as does any code above MAX.
            if ((JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.UNKNOWN < RimType) &&
                (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.MAX > RimType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the CSWRFORMV2 rim code gives true; no other rim is treated as having active rumble
        /// motors.
        /// </summary>
        public static Boolean IsWheelRimRumbleMotorsActive(uint RimType)
        {

            if (RimType == JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the base reports the MODE_HPATTERN shifter state; any other state value,
        /// including unrecognised ones, gives false.
        /// </summary>
        public static Boolean IsShifterModeHConnected(uint WheelBaseShifterState)
        {
            if (JalnerioSdkLibAdapter.FS_SHIFTERSTATE.MODE_HPATTERN == WheelBaseShifterState)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the pedal type code from one of two sources and then checks it against a fixed set
        /// of known pedal models.
        /// </summary>
        public static Boolean IsPedalsConnected( Boolean IsDevicePedalsViaUsbFound, uint WheelBasePedalsType, uint UsbPedalsType)
        {

            uint PedalType = JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG;

            // When USB pedals were not found the base-reported type is used, otherwise the USB
            // type; the same source rule appears in PedalsProductNameGet and PicPedalsGet, so a
            // change here should be made in all three.
            if (false == IsDevicePedalsViaUsbFound)
            {
                PedalType = WheelBasePedalsType;
            }
            else
            {
                PedalType = UsbPedalsType;
            }

            // Only these seven type codes count as connected. ANALOG and any other code give false.
            if ((JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == PedalType) ||
                (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEP == PedalType) ||
                (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPLC == PedalType) ||
                (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLPLCK == PedalType) ||
                (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPV2 == PedalType) ||
                (JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS == PedalType) ||
                (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV4 == PedalType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the base product name that the adapter writes into a preallocated string.
        /// </summary>
        public static string WheelBaseProductNameGet(uint WheelType)
        {
            // Pre-sizes the buffer with 512 NUL characters so the adapter has room to write the
            // name through the ref parameter.
            string WheelTypeName = new string('\0', 512);
       
            JalnerioSdkLibAdapter.FSUtilWheelBaseProductNameGet(WheelType, ref WheelTypeName);

            return WheelTypeName;
        }

        /// <summary>
        /// Builds the rim name. When bModuleOnly is set, the button module type is passed to the
        /// adapter; otherwise 0 is passed in that slot.
        /// </summary>
        public static string WheelRimProductNameGet(uint RimType, uint ButtonModuleType, Boolean bModuleOnly, Boolean bSteeringWheelOnly)
        {
            // With bModuleOnly set and no module present (type 0), the fixed text "Module" is
            // returned without calling the adapter.
            if( true == bModuleOnly && 0 == ButtonModuleType )
            {
                return "Module";
            }

            string Name = new string('\0', 512);

            // Example: with bModuleOnly true and ButtonModuleType 3, the adapter receives
            // (RimType, Name, 3, 0). With bModuleOnly false it receives (RimType, Name, 0, 0)
            // whatever the module type is.
            if( true == bModuleOnly )
            {
                JalnerioSdkLibAdapter.FSUtilWheelRimProductNameGet(RimType, ref Name, ButtonModuleType, 0);
            }
            else 
            {
                JalnerioSdkLibAdapter.FSUtilWheelRimProductNameGet(RimType, ref Name, 0, 0);
            }

            return Name;
        }

        /// <summary>
        /// Uses the same USB-or-base source rule as IsPedalsConnected, but here the USB type
        /// arrives as an int.
        /// </summary>
        public static string PedalsProductNameGet(Boolean IsDevicePedalsViaUsbFound, uint WheelBasePedalsType, int UsbPedalsType)
        {

            uint PedalType = JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG;

            if (false == IsDevicePedalsViaUsbFound)
            {
                PedalType = WheelBasePedalsType;
            }
            else
            {
                // The unchecked cast reinterprets negative values, so -1 becomes 4294967295 before
                // it is handed to the adapter.
                PedalType = (uint)UsbPedalsType;
            }

            // A 512-character NUL buffer that the adapter fills with the pedal name via ref.
            string Name = new string('\0', 512);

            JalnerioSdkLibAdapter.FSUtilPedalsProductNameGet(PedalType, ref Name);

            return Name;

        }

        /// <summary>
        /// Returns the default shifter name unless the product id is exactly 6711, which selects
        /// the alternate name.
        /// </summary>
        public static string ShifterProductNameGet( int ProductId)
        {
            string Name = "Jalnerio Shifter";

            if (6711 == ProductId)
            {
                Name = "TrackSport Shifter";
            }
            return Name;
        }

        /// <summary>
        /// Appends a mode suffix to the adapter name for product ids 6802, 6803 and 6805.
        /// </summary>
        public static string UsbAdapterProductNameGet(int ProductId)
        {

            // The base text ends with a space so that a suffix can be joined directly. For any
            // other product id the base text, trailing space included, is returned unchanged.
            // Example: 6805 gives the base name followed by "(Pedals mode)".
            string csUsbAdapterflag = "ClubSport USB Adapter ";

            if (6802 == ProductId)
            {
                csUsbAdapterflag += "(Shifter mode)";
            }
            else if (6803 == ProductId)
            {
                csUsbAdapterflag += "(Handbrake mode)";
            }

            else if (6805 == ProductId)
            {
                csUsbAdapterflag += "(Pedals mode)";
            }

            return csUsbAdapterflag;
        }

        /// <summary>
        /// Selects the base picture mainly from WheelType. For the DD10 and GENERIC wheel types,
        /// BaseType chooses between several pictures.
        /// </summary>
        public static string PicWheelBaseGet(uint WheelType, uint BaseType)
        {

            // CSW and CSWV2 share a single picture; the chain of else-if branches for the other
            // wheel types starts after this check.
            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSW == WheelType || JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSWV2 == WheelType)
            {
                return "Image/DEVICE_BASE/CSWV2.jpg";
            }
            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSWV25 == WheelType)
            {
                return "Image/DEVICE_BASE/CSWV25.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLE == WheelType)
            {
                return "Image/DEVICE_BASE/CSLE.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLEPS4 == WheelType)
            {
                return "Image/DEVICE_BASE/CSLEPS4.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 == WheelType)
            {
                // A DD10 wheel with base type PDD1_PS4 gets its own picture; any other base type
                // paired with DD10 gets the DD10 picture.
                if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD1_PS4 == BaseType)
                {
                    return "Image/DEVICE_BASE/DDPS4.jpg";
                }
                else
                {
                    return "Image/DEVICE_BASE/DD10.jpg";
                }
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD20 == WheelType)
            {
                return "Image/DEVICE_BASE/DD20.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DDCSL == WheelType)
            {
                return "Image/DEVICE_BASE/WB1.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO == WheelType)
            {
                return "Image/DEVICE_BASE/WB2.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                // For GENERIC wheels, each pair of related base types shares one picture.
                if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD == BaseType ||
                    JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDDPLUS == BaseType)
                {
                    return "Image/DEVICE_BASE/CSDD.jpg";
                }
                else if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25 == BaseType ||
                JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD25PLUS == BaseType)
                {
                    return "Image/DEVICE_BASE/PDD25.jpg";
                }
                else if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATA == BaseType ||
                    JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.MIATAPS == BaseType)
                {
                    return "Image/DEVICE_BASE/Miata.jpg";
                }
                else
                {
                    // A GENERIC wheel with any base type not listed above falls back to the CSDD
                    // picture, not to the blank one.
                    return "Image/DEVICE_BASE/CSDD.jpg";
                }

            }
            else
            {
                // An unrecognised wheel type gets the blank picture, which is the only .png among
                // these paths.
                return "Image/DEVICE_BASE/BLANK.png";  // by default
            }
        }


        /// <summary>
        /// The motor picture depends first on whether the motor firmware can be updated, and then
        /// on the wheel type.
        /// </summary>
        public static string PicWheelBaseMotorGet( Boolean bCanFirmwareUpdateWheelMotor, uint WheelType)
        {
            // When the motor cannot be updated, one of three blank-style pictures is chosen. Only
            // CSW, CSWV2 and CSLE are tested; every other wheel type gets the DD blank picture.
            if (false == bCanFirmwareUpdateWheelMotor)
            {
                if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSW == WheelType ||
                    JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSWV2 == WheelType)
                {
                    return "Image/DEVICE_MOTOR/MOTOR_CSW_BLANK.jpg";
                }
                else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLE == WheelType)
                {
                    return "Image/DEVICE_MOTOR/MOTOR_CSL_BLANK.jpg";
                }
                else
                {
                    return "Image/DEVICE_MOTOR/MOTOR_DD_BLANK.jpg";
                }
            }

            // When the motor can be updated, CSWV25 maps to the CSW picture and both CSL variants
            // map to the CSL picture. Every other type, CSW and CSWV2 included, maps to the DD
            // picture.
            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSWV25 == WheelType)
            {
                return "Image/DEVICE_MOTOR/MOTOR_CSW.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLEPS4 == WheelType ||
                JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLE == WheelType)
            {
                return "Image/DEVICE_MOTOR/MOTOR_CSL.jpg";
            }
            else
            {
                return "Image/DEVICE_MOTOR/MOTOR_DD.jpg";
            }

        }

        /// <summary>
        /// A button-module picture can take precedence over the rim picture; otherwise the rim type
        /// chooses, with RimVariant consulted only for CSSWFORMV3.
        /// </summary>
        public static string PicWheelRimGet(uint RimType, uint RimVariant, uint SteeringWheelModuleType, Boolean IsWheelRimButtonModuleCompatible, Boolean bButtonModuleIgnore = false)
        {

            // Module pictures are considered only when the rim accepts a button module and
            // bButtonModuleIgnore is false.
            if (true == IsWheelRimButtonModuleCompatible && ( false == bButtonModuleIgnore) )
            {
                if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBME == SteeringWheelModuleType)
                {
                    return "Image/DEVICE_RIM/PBME.jpg";
                }
                else if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
                {
                    return "Image/DEVICE_RIM/PBMR.jpg";
                }
                else if (SteeringWheelModuleType >= JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.MAX)
                {
                    // A module code at or above MAX gives the blank module picture. A module code
                    // below MAX that is neither PBME nor PBMR leaves this block and falls through
                    // to the rim lookup below.
                    return "Image/DEVICE_RIM/PBME_BLANK.jpg";
                }
            }

            // Several rim codes share a picture: CSWRUHX and CSWRUH both map to CSWRUH.jpg. Some
            // file names differ from their codes, for example CSSWRS maps to CSWRPORSCHEV2.jpg.
            if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORM == RimType)
            {
                return "Image/DEVICE_RIM/CSWRFORMBLACK.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWF1ESV2 == RimType)
            {
                return "Image/DEVICE_RIM/CSSWF1ESV2.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRPORSCHE == RimType)
            {
                return "Image/DEVICE_RIM/CSWRPORSCHE.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWRS == RimType)
            {
                return "Image/DEVICE_RIM/CSWRPORSCHEV2.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRBMW == RimType)
            {
                return "Image/DEVICE_RIM/CSWRBMW.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWBMWV2 == RimType)
            {
                return "Image/DEVICE_RIM/CSWRBMWV2.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX == RimType ||
                    JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUH == RimType )
            {
                return "Image/DEVICE_RIM/CSWRUH.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSUHV2 == RimType)
            {
                return "Image/DEVICE_RIM/CSWRUHV2.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X == RimType)
            {
                return "Image/DEVICE_RIM/CSLRP1X_ALCANTARA.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1PS4 == RimType)
            {
                return "Image/DEVICE_RIM/CSLRP1PS4.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL == RimType)
            {
                return "Image/DEVICE_RIM/CSLRMCL.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1 == RimType)
            {
                return "Image/DEVICE_RIM/CSLRMCL_V2.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2 == RimType)
            {
                return "Image/DEVICE_RIM/CSWRFORMV2_CAD.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRWRC == RimType)
            {
                return "Image/DEVICE_RIM/CSLRWRC.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PHUB == RimType)
            {
                return "Image/DEVICE_RIM/PRH.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRUH == RimType)
            {
                return "Image/DEVICE_RIM/SW2.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.DDRGT == RimType)
            {
                return "Image/DEVICE_RIM/SW1.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBMW == RimType)
            {
                return "Image/DEVICE_RIM/PSWBMW.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.PSWBENT == RimType)
            {
                return "Image/DEVICE_RIM/SW3.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.GTSWX == RimType)
            {
                return "Image/DEVICE_RIM/SW4.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWPVGT == RimType)
            {
                return "Image/DEVICE_RIM/SW_PVGT.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSSWFORMV3 == RimType)
            {
                // The variant only matters for CSSWFORMV3, where two named variants have their own
                // pictures and any other variant value gets the plain CSSWFORMV3 picture.
                if (JalnerioSdkLibAdapter.FS_WHEEL_SW_VARIANT.CSSWFORMV3_REDBULL == RimVariant)
                {
                    return "Image/DEVICE_RIM/CSSWFORMV3_RB.jpg";
                }
                else if (JalnerioSdkLibAdapter.FS_WHEEL_SW_VARIANT.CSSWFORMV3_KOBAYASHI == RimVariant)
                {
                    return "Image/DEVICE_RIM/CSSWFORMV3_KBSHI.jpg";
                }
                else
                {
                    return "Image/DEVICE_RIM/CSSWFORMV3.jpg";
                }
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLSWGT3 == RimType)
            {
                return "Image/DEVICE_RIM/SW_CSLSWGT3.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.WHEELHUB == RimType)
            {
                return "Image/DEVICE_RIM/SW_SIDESWIPE.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.ARCEE == RimType)
            {
                return "Image/DEVICE_RIM/ARCEE.jpg";
            }
            else
            {
                // Unlisted rim codes, including those outside the connected range, get the blank
                // rim picture.
                return "Image/DEVICE_RIM/BLANK.jpg";  // by default
            }
        }



        /// <summary>
        /// Unlike the module branch of PicWheelRimGet, any module code other than PBME or PBMR
        /// returns the blank module picture, whether it is below MAX or not.
        /// </summary>
        public static string PicWheelRimModuleGet(uint SteeringWheelModuleType)
        {

            if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBME == SteeringWheelModuleType)
            {
                return "Image/DEVICE_RIM/PBME.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
            {
                return "Image/DEVICE_RIM/PBMR.jpg";
            }
            else
            {
                return "Image/DEVICE_RIM/PBME_BLANK.jpg";  // by default
            }
        }
       
        public static string PicWheelRimVideoGet( Boolean IsConnected)
        {
            return "Image/DEVICE_RIM/SW_Video.jpg";
        }

        /// <summary>
        /// Resolves the pedal type with the shared USB-or-base rule and maps it to a picture path
        /// held in one local that every branch assigns.
        /// </summary>
        public static string PicPedalsGet(Boolean IsDevicePedalsViaUsbFound, uint WheelBasePedalsType, uint UsbPedalsType)
        {

            string PedalsPicFileName;

            uint PedalType = JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG;
           
            if (false == IsDevicePedalsViaUsbFound)
            {
                PedalType = WheelBasePedalsType;
            }
            else
            {
                PedalType = UsbPedalsType;
            }

            // ANALOG is tested explicitly but gets the same blank picture as an unrecognised code.
            if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.ANALOG == PedalType)
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/BLANK.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV3 == PedalType)
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/CSPV3.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPLC == PedalType)
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/CSLEPLC.jpg";
            }

            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEPV2 == PedalType) 
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/CSLEPV2.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLPLCK == PedalType)
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/CSLPLCK.jpg";
            }
            else if (JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSLEP == PedalType)
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/CSLEP.jpg";
            }

            else if(JalnerioSdkLibAdapter.FS_PEDALSTYPE.PODIUMPEDALS == PedalType)//UsbPodiumPedals
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/PodiumPedals.jpg";

            }
            else if(JalnerioSdkLibAdapter.FS_PEDALSTYPE.CSPV4 == PedalType)
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/CSPV4.jpg";
            }
            else
            {
                PedalsPicFileName = "Image/DEVICE_PEDALS/BLANK.jpg";
            }

            return PedalsPicFileName;
        }

        /// <summary>
        /// Starts from the blank shifter picture and replaces it only when the USB shifter type is
        /// FS_SHIFTERTYPE_TRACKSPORT.
        /// </summary>
        public static string PicShifterGet(uint UsbShifterType )
        {
            
            string ShifterPicFileName = "Image/DEVICE_OTHERS/OTHERS_SHIFTER_BLANC.jpg";



            if (JalnerioSdkLibAdapter.FS_SHIFTERTYPE.FS_SHIFTERTYPE_TRACKSPORT == UsbShifterType)
            {
                ShifterPicFileName = "Image/DEVICE_OTHERS/OTHERS_TC_SHIFTER.jpg";
            }

            return ShifterPicFileName;
        }

        public static string PicUsbAdapterGet(int ProductId=0)
        {
            // for now only one..
            return "Image/DEVICE_OTHERS/CS_USB_Adapter.jpg";
        }

        /// <summary>
        /// Chooses between two pictures based on the adapter's direct-drive check for the wheel
        /// type.
        /// </summary>
        public static string PicWQRGet(uint WheelType)
        {
            // The adapter is asked about WheelType alone, with its second argument fixed at 0; a
            // true result selects the non-blank picture.
            if (true == JalnerioSdkLibAdapter.FSUtilIsWheelBaseDirectDrive(WheelType, 0))
            {
                return "Image/DEVICE_OTHERS/OTHERS_WQR.jpg";
            }

            return "Image/DEVICE_OTHERS/OTHERS_WQR_BLANK.jpg";
        }

        /// <summary>
        /// Chooses the console-mode-to-PC tip picture for a rim. A previously connected module
        /// takes priority over the rim type.
        /// </summary>
        public static string PicXboxToPcWheelRimGet(uint XboModeSwType, Boolean IsBMEPreviouslyConnected)
        {
            // When IsBMEPreviouslyConnected is true, XboModeSwType is never examined.
            if (true == IsBMEPreviouslyConnected)
            {
                return "Image/XBO_TO_PC/TIP_RBME_XBO.jpg";
            }
         
            // Both CSLRMCL variants share one tip picture.
            if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCL == XboModeSwType ||
                JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRMCLV1_1 == XboModeSwType)
            {
                return "Image/XBO_TO_PC/TIP_RMCL_XBO.jpg";
            }

            if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRP1X == XboModeSwType )
            {
                return "Image/XBO_TO_PC/TIP_RP1X_XBO.jpg";
            }

            if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRUHX == XboModeSwType)
            {
                return "Image/XBO_TO_PC/TIP_RUHX_XBO.jpg";
            }

            if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLRWRC == XboModeSwType)
            {
                return "Image/XBO_TO_PC/TIP_RWRC_XBO.jpg";
            }

            if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSWRFORMV2 == XboModeSwType)
            {
                return "Image/XBO_TO_PC/TIP_RFORMV2_XBO.jpg";
            }

            if (JalnerioSdkLibAdapter.FS_WHEEL_SWTYPE.CSLSWGT3 == XboModeSwType)
            {
                return "Image/XBO_TO_PC/TIP_CSLSWGT3_MCL_XBO.jpg";
            }

            // Any rim code not matched above gets the same tip picture as CSWRUHX.
            return "Image/XBO_TO_PC/TIP_RUHX_XBO.jpg";
        }

        /// <summary>
        /// Chooses the console-mode-to-PC tip picture for a base, mostly from WheelType alone.
        /// </summary>
        public static string PicPs4ToPcWheelRimGet(uint WheelType, uint BaseType)
        {
            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.CSLEPS4 == WheelType)
            {
                return "Image/PS4_TO_PC/TIP_PS4_TO_PC_MODE_CSL.jpg";
            }

            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 == WheelType)
            {
                return "Image/PS4_TO_PC/TIP_PS4_TO_PC_MODE_DD.jpg";
            }

            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GTDDPRO == WheelType)
            {
                return "Image/PS4_TO_PC/TIP_PS_TO_PC_MODE_P1904B.jpg";
            }

            // Every GENERIC wheel gets the same tip picture that GTDDPRO gets.
            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.GENERIC == WheelType)
            {
                if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDD == BaseType ||
                JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.CSDDPLUS == BaseType)
                {
                    return "Image/PS4_TO_PC/TIP_PS_TO_PC_MODE_P1904B.jpg";
                }
                else
                {
                    return "Image/PS4_TO_PC/TIP_PS_TO_PC_MODE_P1904B.jpg";
                }
            }


            // Unlisted wheel types get the same tip picture as CSLEPS4.
            return "Image/PS4_TO_PC/TIP_PS4_TO_PC_MODE_CSL.jpg";
        }


        /// <summary>
        /// Maps a calibration step number to its tip picture. Values from -1 through 7 each have
        /// their own picture, and any other value means calibration is finished.
        /// </summary>
        public static string PicShifterCalGet(int gear)
        {
            // -1 maps to the N picture and 0 to the R picture, so forward gears 1 to 7 keep their
            // own numbers. Example: gear 8 or gear -2 gives the finished picture.
            if (-1 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_N.jpg";
            }

            if (0 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_R.jpg";
            }

            if (1 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_1.jpg";
            }

            if (2 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_2.jpg";
            }

            if (3 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_3.jpg";
            }

            if (4 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_4.jpg";
            }

            if (5 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_5.jpg";
            }

            if (6 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_6.jpg";
            }

            if (7 == gear)
            {
                return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_7.jpg";
            }

            
            return "Image/SHIFTER_CAL/TIP_SHIFTER_CAL_FINISHED.jpg";
        }



        /// <summary>
        /// Returns true when either argument names one of the listed direct-drive base models.
        /// BaseType is checked first, and WheelType is examined only when BaseType does not match.
        /// </summary>
        public static bool IsWheelBasePodiumDD(uint BaseType, uint WheelType = 0)
        {
            // Note: WheelType or BaseType required
            if (JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD1 == BaseType ||
                JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD1_PS4 == BaseType ||
                JalnerioSdkLibAdapter.FS_WHEEL_BASETYPE.PDD2 == BaseType)
            {
                return true;
            }

            // With the default WheelType of 0, the result depends only on BaseType unless 0
            // happens to equal one of these three wheel type codes.
            if (JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10 == WheelType ||
                JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD10_PS4 == WheelType ||
                JalnerioSdkLibAdapter.FS_WHEEL_TYPE.DD20 == WheelType)
            {
                return true;
            }
            return false;

        }
    }
}
