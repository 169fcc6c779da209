/*
 * Turns raw device codes (base, rim, button-module and pedal type numbers, plus USB product IDs
 * read from device paths) into yes/no feature answers, product-name strings, image paths and
 * steering-angle values for the configuration screens. Every member is static and keeps no state.
 * Each one compares its input with constant groups from the FS_* classes, reached through the
 * adapter's static import, so supporting a new device means adding it to every list it belongs in.
 * Name lookups and some picture and angle answers call adapter functions, and ProductIdGet yields
 * the integer that the IsProductId* checks take. Several methods test identical sets, so changes
 * must be mirrored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using JalnerioSdkDll;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;
namespace DalviDex

{
    /// <summary>
    /// Abstract for helper functions that do not have a direct root in device specific properties.
    /// </summary>
    public static class UtilDevice
    {
        #region Device Configuration - Module IO

        /// <summary>
        /// Returns if steering wheel rim button module is supported by the Podium wheel base
        /// </summary>
        /// <param name="SteeringWheelType"></param>
        /// <param name="ButtonModuleType"></param>
        /// <returns>True/False</returns>
        public static bool IsItmButtonModuleSupported(short SteeringWheelType, int ButtonModuleType)
        {
            // PBME is the only module type accepted here. PBMR, zero and any other module value
            // fall through to false.
            if (ButtonModuleType == FS_WHEEL_SW_MODULETYPE.PBME)
            {
                return true;
            }

            return false;
        }        
        
        /// <summary>
        /// Returns if wheel support is given
        /// </summary>
        /// <param name="BaseType"></param>
        /// <returns>True/False</returns>
        public static bool IsItmWheelBaseSupported(short BaseType)
        {
            // The accepted set is the three Podium bases PDD1, PDD1_PS4 and PDD2, the same three
            // that IsWheelBasePodiumDD tests first. PDD25, PDD25PLUS and every other base give
            // false.
            if (BaseType == FS_WHEEL_BASETYPE.PDD1 || BaseType == FS_WHEEL_BASETYPE.PDD1_PS4
                || BaseType == FS_WHEEL_BASETYPE.PDD2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns if setup supported by the base type is supported
        /// </summary>
        /// <param name="BaseType"></param>
        /// <returns>True/False</returns>
        public static bool IsDynamicFfbSupported(short BaseType)
        {
            // Only the UNINITIALIZED marker is rejected. Any other value gives true, including a
            // code no other list in this class recognises, so a base type that has not been read
            // yet must hold UNINITIALIZED for this to answer false.
            if (BaseType == FS_WHEEL_BASETYPE.UNINITIALIZED)
            {
                return false;
            }
            return true;
        }

        public static bool IsWheelRimButtonLedSupported(short SteeringWheelType, int ModuleType)
        {
            bool result = false;
            // Either condition is enough. A PSWBMW rim with no module, or a PBMR module on any
            // rim, gives true. The same pair also passes HasWheelRim3RotariesCheck.
            if (FS_WHEEL_SWTYPE.PSWBMW == SteeringWheelType ||
                FS_WHEEL_SW_MODULETYPE.PBMR == ModuleType)
            { 
                result = true;
            }

            return result;
        }

        #endregion

        #region wheel identification
        /// <summary>
        /// Descide to support tuning menu
        /// </summary>
        /// <param name="BaseType">Base type</param>
        /// <param name="WheelType">Wheel type</param>
        /// <returns>true if IOCTL request can be executed</returns>
        public static bool IsTuningMenuSupported(short BaseType, short WheelType)
        {
            // Delegates entirely to HasMultipleTopLevelCollection, so the tuning menu is offered
            // for exactly the base types listed there. Adding a base to that list enables the menu
            // as well.
            if (HasMultipleTopLevelCollection(BaseType, WheelType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide if multiple top-level collection available
        /// </summary>
        /// <param name="BaseType">Base type</param>
        /// <param name="WheelType">Wheel type</param>
        public static bool HasMultipleTopLevelCollection(short BaseType, short WheelType)
        {
            // A base qualifies if it equals any of thirteen FS_WHEEL_BASETYPE constants: the
            // Podium, PDD25, CSL DD, CSLEPS4, CSWV25, GTDDPRO, CSDD and MIATA families.
            // CurrentMaxWheelAngleGet asks the adapter's
            // FSUtilHasWheelBaseMultipleTopLevelCollection instead, and that call takes a wheel
            // type, not a base type.
            if (BaseType == FS_WHEEL_BASETYPE.PDD1 || BaseType == FS_WHEEL_BASETYPE.PDD1_PS4 || BaseType == FS_WHEEL_BASETYPE.PDD2
                || BaseType == FS_WHEEL_BASETYPE.PDD25 || BaseType == FS_WHEEL_BASETYPE.PDD25PLUS
                || BaseType == FS_WHEEL_BASETYPE.CSLDD || BaseType == FS_WHEEL_BASETYPE.CSLEPS4 || BaseType == FS_WHEEL_BASETYPE.CSWV25 
                || BaseType == FS_WHEEL_BASETYPE.GTDDPRO || BaseType == FS_WHEEL_BASETYPE.CSDD || BaseType == FS_WHEEL_BASETYPE.CSDDPLUS
                || BaseType == FS_WHEEL_BASETYPE.MIATA || BaseType == FS_WHEEL_BASETYPE.MIATAPS)
            { 
                    return true;
            }

            return false;
        }

        #endregion wheel identification


        #region device ids
        /// <summary>
        /// The search ignores case. It then reads four characters starting four past the
        /// first "pid" match, which skips "pid" and its separator, and parses them as hexadecimal.
        /// Example: \\?\USB#VID_0EB7&amp;PID_0E04&amp;MI_00# has "pid" at index 17, so "0E04" is
        /// read and 0x0E04 = 3588 is returned.
        /// </summary>
        public static int ProductIdGet(string strSymbolicLinkName)
        {
            // Symbolic name have to include the vendor ID otherwise skip this USB device
            // For example the vendor cannot be identified by the symbolic link name ("\\?\USB#VID_0EB7&PID_0E04&MI_00#").
            // VID_0EB7&PID_0002

            int iPidOffset = strSymbolicLinkName.IndexOf("pid", StringComparison.OrdinalIgnoreCase);
            if (iPidOffset < 0)
            {
                throw new FormatException("Product id marker not found in device path.");
            }

            // int.Parse throws FormatException on non-hex characters. Substring throws
            // ArgumentOutOfRangeException when fewer than four characters remain. A null string
            // throws at IndexOf.
            return int.Parse(strSymbolicLinkName.Substring(iPidOffset + 4, 4), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Is product ID MPS connector
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns></returns>
        public static bool ProductIdSkip(int ProductId)
        {
            // MPS Connector and Placard are also a Jalnerio devices
            if (ProductId == 0xA38)
            {
                // Only 0xA38 (2616 decimal) is flagged for skipping; every other product ID
                // returns false.
                return true;
            };

            return false;
        }

        /// <summary>
        /// Is product ID Pedals
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns></returns>
        public static bool IsProductIdUsbPedals(int ProductId)
        {
            // Decimal and hexadecimal literals are compared as exact integers. 6201, 6203 and 6805
            // are decimal (0x1839, 0x183B, 0x1A95), while 0x6204 to 0x6207 are 25092 to 25095. An
            // ID from ProductIdGet must equal one of these seven values.
            if (ProductId == 6201 || ProductId == 6203 || ProductId == 0x6204 ||
                ProductId == 0x6205 || ProductId == 0x6206 || ProductId == 0x6207 || ProductId == 6805)
            {
                return true;
            };

            return false;
        }

        /// <summary>
        /// Is product ID shifter
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns>yes/no </returns>
        public static bool IsProductIdUsbShifter(int ProductId)
        {
            // USB Shifter
            if (ProductId == 6802)
            {
                // Exact match on decimal 6802, which is 0x1A92 in the hexadecimal form a device
                // path shows.
                return true;
            };

            return false;
        }

        /// <summary>
        /// Is product ID handbrake
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns>yes/no </returns>
        public static bool IsProductIdUsbHandbrake(int ProductId)
        {
            // USB Handbrake
            if (ProductId == 6803)
            {
                // Decimal 6803 is 0x1A93. IsProductIdWheel also lists 6803, so this ID returns
                // true from both checks, and a caller testing them in turn sees whichever it asks
                // first.
                return true;
            };

            return false;
        }

        /// <summary>
        /// Is product ID wheel
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns>yes/no </returns>
        public static bool IsProductIdWheel(int ProductId)
        {
            // WheelBase 0x01 = Porsche ClubSport v1, PID - 0x2, Porsche ClubSport v2, PID - 0x3, 
            //               = Porsche Flat,           PID - 0x5, 
            //               = Porsche GT2,            PID - 0x4, 
            //               = Porsche GT1113 2-Pedal, PID - 0x6, Porsche GT1113 1-Pedal, PID - 0x7
            //               = Podium Wheel Base, PID - 0x20
            if (ProductId == 6803 || // USB Handbrake 
                ProductId == 0x197 ||
                ProductId == 0x11 || 
                ProductId == 910 || ProductId == 0x01 ||
                ProductId == 0x02 || ProductId == 0xE03 || ProductId == 0x3 || ProductId == 0x4 || 
                ProductId == 0x05 || ProductId == 0x06 || ProductId == 0x07 || ProductId == 0x20)
            {
                // Reached for any of thirteen values, written in a mix of hexadecimal and decimal.
                // These include 6803, shared with IsProductIdUsbHandbrake, and decimal 910, which
                // is 0x38E.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Is product ID USB/SDK wheel
        /// </summary>
        /// <param name="ProductId"></param>
        /// <returns>yes/no </returns>
        public static bool IsProductIdUsbSteeringWheel(int ProductId)
        {
            // USB Cap 0xA702
            if (ProductId == 0xA702)
            {
                // Only 0xA702 (42754) counts. ProductIdGet can yield any value from 0 to 0xFFFF
                // from its four hex digits, so near misses stay false.
                return true;
            };

            return false;
        }
        #endregion device ids

        #region Steering Wheel
        /// <summary>
        /// Check is steering wheel rim connected
        /// </summary>
        /// <param name="RimType">Steering wheel rim type</param>
        public static bool IsWheelRimConnected(uint RimType)
        {
            // Both bounds are exclusive. UNKNOWN, MAX and everything outside them all count as no
            // rim connected.
            if (RimType > FS_WHEEL_SWTYPE.UNKNOWN && RimType < FS_WHEEL_SWTYPE.MAX)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check is steering wheel motors active
        /// </summary>
        /// <param name="RimType">Steering wheel rim type</param>
        public static bool IsWheelRimRumbleMotorsActive(uint RimType)
        {
            // Only CSWRFORMV2 reports active rumble motors; every other rim, including an
            // unconnected one, is false.
            if (RimType == FS_WHEEL_SWTYPE.CSWRFORMV2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// IsHMode
        /// </summary>
        /// <param name="WheelBaseShifterState">WheelBase shifter state</param>
        public static bool IsShifterModeHConnected(uint WheelBaseShifterState)
        {
            // True only when the state equals MODE_HPATTERN; every other shifter state reads as no
            // H-pattern shifter.
            if (FS_SHIFTERSTATE.MODE_HPATTERN == WheelBaseShifterState)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// IsHMode
        /// </summary>
        /// <param name="WheelBaseHandbrakeState">WheelBase handbrake state</param>
        public static bool IsWheelBaseHandbrakeConnected(uint WheelBaseHandbrakeState)
        {
            // The state is compared with the literal 1, so 0, 2 or any other value reads as not
            // connected.
            if (1 == WheelBaseHandbrakeState)
            {
                return true;
            }

            return false;
        }

        public static bool IsBoostKitConnected(uint Boostkit)
        {
            // The same literal-1 rule applies: only 1 means the boost kit is present, and 0 or any
            // larger value gives false.
            if (Boostkit == 1)
            {
                return true;
            }
            return false;
        }

        public static bool IsHighTorqueMode(uint TorqueLevel)
        {
            // Exactly 15 counts as high torque. 14 and also 16 or above return false, so this is
            // an equality test, not a threshold.
            if (TorqueLevel == 15)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the base type first and compares WheelType with DD10, DD10_PS4 and DD20 only if
        /// that misses, so either source can identify a Podium base. The pairing matches
        /// CompModeBaseTypeGet, which maps PDD1 and PDD1_PS4 to DD10 and PDD2 to DD20.
        /// </summary>
        public static bool IsWheelBasePodiumDD(uint BaseType, uint WheelType = 0)
        {
            // WheelBase type
            if (FS_WHEEL_BASETYPE.PDD1 == BaseType ||
               FS_WHEEL_BASETYPE.PDD1_PS4 == BaseType ||
               FS_WHEEL_BASETYPE.PDD2 == BaseType)
            {
                return true;
            }

            // Older FW
            if (FS_WHEEL_TYPE.DD10 == WheelType ||
               FS_WHEEL_TYPE.DD10_PS4 == WheelType ||
               FS_WHEEL_TYPE.DD20 == WheelType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// These four bases are also in the group that CompModeBaseTypeGet maps to GENERIC, and all
        /// of them appear in HasMultipleTopLevelCollection.
        /// </summary>
        public static bool IsWheelBaseCSDD(uint BaseType)
        {
            // WheelBase type
            if (FS_WHEEL_BASETYPE.CSDD == BaseType ||
               FS_WHEEL_BASETYPE.CSDDPLUS == BaseType ||
               FS_WHEEL_BASETYPE.PDD25 == BaseType ||
               FS_WHEEL_BASETYPE.PDD25PLUS == BaseType)
            {
                return true;
            }

            return false;
        }

        #endregion Steering Wheel

        #region Pedals

        /// <summary>
        /// DeterminePedalConnection
        /// </summary>
        /// <param name="WheelBasePedalsType">WheelBase pedals type</param>
        /// <param name="UsbPedalsType">USB pedals type</param>
        /// <returns>True if pedals are connected</returns>
        public static bool IsPedalsConnected(bool IsDevicePedalsViaUsbFound, uint WheelBasePedalsType ,uint UsbPedalsType)
        {
            uint PedalsType;

            // The flag picks which reported type is tested, and the other argument is not looked
            // at. Once USB pedals are found, a pedal set reported by the wheel base no longer
            // counts.
            if (IsDevicePedalsViaUsbFound == false)
            {
                PedalsType = WheelBasePedalsType;
            }
            else
            {
                PedalsType = UsbPedalsType;
            }

            // Seven pedal types count as connected, ANALOG among them; any other value is false.
            // HasClutchPedal and HasTuningMenuBRF use only five of these, leaving out ANALOG and
            // CSLEP.
            if (FS_PEDALSTYPE.CSPV3 == PedalsType ||
               FS_PEDALSTYPE.CSLEPLC == PedalsType ||
               FS_PEDALSTYPE.ANALOG == PedalsType ||
               FS_PEDALSTYPE.CSLEP == PedalsType ||
               FS_PEDALSTYPE.CSLPLCK == PedalsType ||
               FS_PEDALSTYPE.CSLEPV2 == PedalsType ||
               FS_PEDALSTYPE.PODIUMPEDALS == PedalsType)
            {
                return true;
            }

            return false;
        }

        public static bool IsPedalsToggleVisibleCheck(uint WheelBasePedalsType)
        {
            // True only for ANALOG, the one type that IsPedalsConnected accepts and that neither
            // HasClutchPedal nor HasTuningMenuBRF accepts.
            if (WheelBasePedalsType == FS_PEDALSTYPE.ANALOG)
            {
                return true;
            }

            return false;
        }

        #endregion Pedals


        #region product name
        /// <summary>
        /// Get product name of wheel base with wheel type information
        /// </summary>
        /// <param name="WheelType">Wheel base type</param>
        public static string WheelBaseProductNameGet(uint WheelType)
        {
            // A 512-character string of NUL characters goes in by ref. Whatever the adapter leaves
            // in the variable is returned as is, with no trimming or checks here. The other name
            // getters below follow the same pattern.
            string sWheelBaseType = new string(new char[512]);
            JalnerioSdkLibAdapter.FSUtilWheelBaseProductNameGet(WheelType, ref sWheelBaseType);
            return sWheelBaseType;
        }

        /// <summary>
        /// Get product name of steering wheel rim with rim type information
        /// </summary>
        /// <param name="RimType">Wheel rim type</param>
        /// <param name="SteeringWheelModuleType">Wheel rim module type</param>
        public static string WheelRimProductNameGet(uint RimType, uint SteeringWheelModuleType, bool bModuleOnly)
        {
            // Short-circuits only when bModuleOnly is set and the module type is 0: it returns the
            // fixed text "Module" without calling the adapter. In every other case the adapter
            // receives both the rim and the module type.
            if (bModuleOnly && SteeringWheelModuleType == 0)
            {
                return "Module";
            }

            string sWheelRimType = new string(new char[512]);
            JalnerioSdkLibAdapter.FSUtilWheelRimProductNameGet(RimType, ref sWheelRimType, SteeringWheelModuleType);
            return sWheelRimType;
        }

        /// <summary>
        /// Get product name of rim formv1 type with rim formv1 type information
        /// </summary>
        /// <param name="RimFormV1Type">formv1 rim type</param>
        public static string WheelRimFormV1TypeProductNameGet(uint RimFormV1Type)
        {
            string sWheelRimFormV1Type = new string(new char[512]);
            // The uint type is cast to int before the call. In C#'s default unchecked context,
            // values above int.MaxValue wrap to negative numbers.
            JalnerioSdkLibAdapter.FSUtilWheelRimFormV1TypeProductNameGet((int)RimFormV1Type, ref sWheelRimFormV1Type);
            return sWheelRimFormV1Type;
        }

        /// <summary>
        /// Get product name of rim formv2 type with rim formv2 type information
        /// </summary>
        /// <param name="RimFormV2Type">formv2 rim type</param>
        public static string WheelRimFormV2TypeProductNameGet(uint RimFormV2Type)
        {
            string sWheelRimFormV2Type = new string(new char[512]);
            // The same uint-to-int cast as the FormV1 getter, so the adapter sees a negative value
            // for any type above int.MaxValue.
            JalnerioSdkLibAdapter.FSUtilWheelRimFormV2TypeProductNameGet((int)RimFormV2Type, ref sWheelRimFormV2Type);
            return sWheelRimFormV2Type;
        }

        /// <summary>
        /// Get product name of rim p1 type with rim p1 type information
        /// </summary>
        /// <param name="RimP1Type">p1 rim type</param>
        public static string WheelRimP1TypeProductNameGet(uint RimP1Type)
        {
            string sWheelRimP1Type = new string(new char[512]);
            // The same buffer and cast pattern as the two form-type getters above.
            JalnerioSdkLibAdapter.FSUtilWheelRimP1TypeProductNameGet((int)RimP1Type, ref sWheelRimP1Type);
            return sWheelRimP1Type;
        }

        /// <summary>
        /// Get product name of pedals with pedals type information
        /// </summary>
        /// <param name="PedalsType">Pedal type</param>
        public static string PedalsProductNameGet(uint PedalsType)
        {
            string sPedalsType = new string(new char[512]);
            // Unlike the rim-variant getters, the pedal type goes to the adapter as uint with no
            // cast.
            JalnerioSdkLibAdapter.FSUtilPedalsProductNameGet(PedalsType, ref sPedalsType);
            return sPedalsType;
        }
        #endregion product name


        #region picture

        /// <summary>
        /// Get picture of associated wheel base
        /// </summary>
        /// <param name="WheelType">Wheel base type</param>
        public static string PicWheelBaseGet(uint WheelType)
        {
            // Tests FS_WHEEL_TYPE values, the kind CompModeBaseTypeGet returns, not
            // FS_WHEEL_BASETYPE. CSW and CSWV2 share CSWV2.jpg and DDCSL shows WB1.jpg. Any type
            // not named here, such as GTDDPRO or GENERIC, gets BLANK.png, the only .png path among
            // the base pictures.
            if (FS_WHEEL_TYPE.CSW == WheelType || FS_WHEEL_TYPE.CSWV2 == WheelType)
            {
                return "Image/DEVICE_BASE/CSWV2.jpg";
            }
            else if (FS_WHEEL_TYPE.CSWV25 == WheelType)
            {
                return "Image/DEVICE_BASE/CSWV25.jpg";
            }
            else if (FS_WHEEL_TYPE.CSLE == WheelType)
            {
                return "Image/DEVICE_BASE/CSLE.jpg";
            }
            else if (FS_WHEEL_TYPE.CSLEPS4 == WheelType)
            {
                return "Image/DEVICE_BASE/CSLEPS4.jpg";
            }
            else if (FS_WHEEL_TYPE.DD10 == WheelType)
            {
                return "Image/DEVICE_BASE/DD10.jpg";
            }
            else if (FS_WHEEL_TYPE.DD20 == WheelType)
            {
                return "Image/DEVICE_BASE/DD20.jpg";
            }
            else if (FS_WHEEL_TYPE.DDCSL == WheelType)
            {
                return "Image/DEVICE_BASE/WB1.jpg";
            }

            return "Image/DEVICE_BASE/BLANK.png";
        }

        /// <summary>
        /// Get picture of wheel base motor
        /// </summary>
        /// <param name="WheelType">Wheel base type</param>
        public static string PicWheelBaseMotorGet(bool bCanFirmwareUpdateWheelMotor, uint WheelType)
        {
            // The flag selects one of two separate ladders, and in each the final else gives the
            // DD picture. With the flag false, CSLEPS4 lands on MOTOR_DD_BLANK. With it true, CSW
            // and CSWV2 land on MOTOR_DD, and CSWV25 is the one type that gets MOTOR_CSW.
            switch (bCanFirmwareUpdateWheelMotor)
            {
                // Default (without connected wheel base, motor updates are discarded by user input) 
                case false:
                   
                    if (FS_WHEEL_TYPE.CSW == WheelType || FS_WHEEL_TYPE.CSWV2 == WheelType)
                    {
                        return "Image/DEVICE_MOTOR/MOTOR_CSW_BLANK.jpg";
                    }
                    else if (FS_WHEEL_TYPE.CSLE == WheelType)
                    {
                        return "Image/DEVICE_MOTOR/MOTOR_CSL_BLANK.jpg";
                    }
                    else
                    {
                        return "Image/DEVICE_MOTOR/MOTOR_DD_BLANK.jpg";
                    }


                // With connected wheel base, motor updates can be triggered by user input
                default:
                    
                    if (FS_WHEEL_TYPE.CSWV25 == WheelType)
                    {
                        return "Image/DEVICE_MOTOR/MOTOR_CSW.jpg";
                    }
                    else if (FS_WHEEL_TYPE.CSLEPS4 == WheelType || FS_WHEEL_TYPE.CSLE == WheelType)
                    {
                        return "Image/DEVICE_MOTOR/MOTOR_CSL.jpg";
                    }
                    else
                    {
                        return "Image/DEVICE_MOTOR/MOTOR_DD.jpg";
                    }
            }
        }

        /// <summary>
        /// Get picture of associated rim 
        /// </summary>
        /// <param name="RimType">Wheel rim type</param>
        /// <param name="SteeringWheelModuleType">Wheel rim module type</param>
        /// <param name="bButtonModuleIgnore">Ignore button module pictures</param>
        public static string PicWheelRimGet(uint RimType, uint SteeringWheelModuleType, bool bButtonModuleIgnore = false)
        {
            // Unless bButtonModuleIgnore is set, a PBME or PBMR module wins over the rim, so a
            // module on any rim shows the module picture. Other module values, including 0, fall
            // through to the rim ladder.
            if (!bButtonModuleIgnore)
            {
                if (FS_WHEEL_SW_MODULETYPE.PBME == SteeringWheelModuleType)
                {
                    return "Image/DEVICE_RIM/PBME.jpg";
                }
                else if (FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
                {
                    return "Image/DEVICE_RIM/PBMR.jpg";
                }
            }

            // The rim ladder is reached only when no module picture was chosen. CSWRUHX and CSWRUH
            // share one picture, DDRGT and GTSWX both give SW1.jpg, and any rim not named gets
            // BLANK.jpg.
            if (FS_WHEEL_SWTYPE.CSWRFORM == RimType)
            {
                return "Image/DEVICE_RIM/CSWRFORMBLACK.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSWRPORSCHE == RimType)
            {
                return "Image/DEVICE_RIM/CSWRPORSCHE.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSWRBMW == RimType)
            {
                return "Image/DEVICE_RIM/CSWRBMW.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSWRUHX == RimType || FS_WHEEL_SWTYPE.CSWRUH == RimType)
            {
                return "Image/DEVICE_RIM/CSWRUH.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRP1X == RimType)
            {
                return "Image/DEVICE_RIM/CSLRP1X_ALCANTARA.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRP1PS4 == RimType)
            {
                return "Image/DEVICE_RIM/CSLRP1PS4.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRMCL == RimType)
            {
                return "Image/DEVICE_RIM/CSLRMCL.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRMCLV1_1 == RimType)
            {
                return "Image/DEVICE_RIM/CSLRMCL_V2.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSWRFORMV2 == RimType)
            {
                return "Image/DEVICE_RIM/CSWRFORMV2_CAD.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRWRC == RimType)
            {
                return "Image/DEVICE_RIM/CSLRWRC.jpg";
            }
            else if (FS_WHEEL_SWTYPE.PHUB == RimType)
            {
                return "Image/DEVICE_RIM/PRH.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRUH == RimType)
            {
                return "Image/DEVICE_RIM/SW2.jpg";
            }
            else if (FS_WHEEL_SWTYPE.DDRGT == RimType)
            {
                return "Image/DEVICE_RIM/SW1.jpg";
            }
            else if (FS_WHEEL_SWTYPE.GTSWX == RimType)
            {
                return "Image/DEVICE_RIM/SW1.jpg";
            }

            return "Image/DEVICE_RIM/BLANK.jpg";
        }

        public static string PicWheelRimModuleGet(uint SteeringWheelModuleType)
        {
            // Only the module is consulted. Any value other than PBME and PBMR, including 0, gives
            // PBME_BLANK.jpg, so the UI always receives a path.
            if (FS_WHEEL_SW_MODULETYPE.PBME == SteeringWheelModuleType)
            {
                return "Image/DEVICE_RIM/PBME.jpg";
            }
            else if (FS_WHEEL_SW_MODULETYPE.PBMR == SteeringWheelModuleType)
            {
                return "Image/DEVICE_RIM/PBMR.jpg";
            }

            return "Image/DEVICE_RIM/PBME_BLANK.jpg";
        }

        /// <summary>
        /// Get picture of associated pedals
        /// </summary>
        /// <param name="WheelBasePedalsType">Wheel base pedal type</param>
        /// <param name="UsbPedalsType">Pedals connected via USB port type</param>
        public static string PicPedalsGet(bool IsDevicePedalsViaUsbFound, uint WheelBasePedalsType , uint UsbPedalsType)
        {
            string picPath;
            // The ANALOG start value is overwritten in both branches below, so it never reaches
            // the ladder on its own.
            uint pedalsType = FS_PEDALSTYPE.ANALOG;

            if (IsDevicePedalsViaUsbFound == false)
            {
               pedalsType = WheelBasePedalsType;
            }
            else
            {
               pedalsType = UsbPedalsType;
            }

            // ANALOG and every unnamed type share BLANK.jpg; only CSPV3, CSLEPLC and CSLEP have
            // pictures. PODIUMPEDALS, CSLPLCK and CSLEPV2 count as connected in IsPedalsConnected
            // but show the blank picture here.
            if (FS_PEDALSTYPE.ANALOG == pedalsType)
            {
                picPath = "Image/DEVICE_PEDALS/BLANK.jpg";
            }
            else if (FS_PEDALSTYPE.CSPV3 == pedalsType)
            {
                picPath = "Image/DEVICE_PEDALS/CSPV3.jpg";
            }
            else if (FS_PEDALSTYPE.CSLEPLC == pedalsType)
            {
                picPath = "Image/DEVICE_PEDALS/CSLEPLC.jpg";
            }
            else if (FS_PEDALSTYPE.CSLEP == pedalsType)
            {
                picPath = "Image/DEVICE_PEDALS/CSLEP.jpg";
            }
            else
            {
                picPath = "Image/DEVICE_PEDALS/BLANK.jpg";
            }

            return picPath;
        }

        public static string PicWQRGet(uint WheelType)
        {
            // Decided only by the adapter's direct-drive test, called with a second argument of 0.
            // No type list is kept here, unlike PicWheelBaseGet.
            if (true == FSUtilIsWheelBaseDirectDrive(WheelType, 0u))
            {
                return "Image/DEVICE_OTHERS/OTHERS_WQR.jpg";
            }
            else
            {
                return "Image/DEVICE_OTHERS/OTHERS_WQR_BLANK.jpg";
            }
        }

        /// <summary>
        /// Get Xbox to PC picture
        /// </summary>
        /// <param name="RimType">Rim type</param>
        /// <param name="InitialPicXboxToPcWheelRim">Default setting</param>
        public static string PicXboxToPcWheelRimGet(uint RimType, string InitialPicXboxToPcWheelRim = "")
        {
            // Undefined controller? Return previous picture
            if (FS_WHEEL_SWTYPE.UNINITIALIZED == RimType && false == String.IsNullOrEmpty(InitialPicXboxToPcWheelRim))
            {
                // The caller's earlier picture is kept only when the rim is UNINITIALIZED and a
                // non-empty default was passed. An UNINITIALIZED rim with an empty or omitted
                // default falls through to the final else.
                return InitialPicXboxToPcWheelRim;
            }

            // CSLRMCL and CSLRMCLV1_1 share one tip picture. The last else gives the RFORMV2 tip
            // picture to every rim not named, so a path is always returned.
            if (FS_WHEEL_SWTYPE.CSLRMCL == RimType || FS_WHEEL_SWTYPE.CSLRMCLV1_1 == RimType)
            {
                return "Image/XBO_TO_PC/TIP_RMCL_XBO.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRP1X == RimType)
            {
                return "Image/XBO_TO_PC/TIP_RP1X_XBO.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSWRUHX == RimType)
            {
                return "Image/XBO_TO_PC/TIP_RUHX_XBO.jpg";
            }
            else if (FS_WHEEL_SWTYPE.CSLRWRC == RimType)
            {
                return "Image/XBO_TO_PC/TIP_RWRC_XBO.jpg";
            }
            else
            {
                return "Image/XBO_TO_PC/TIP_RFORMV2_XBO.jpg";
            }
        }

        /// <summary>
        /// Get maximum wheel angle
        /// </summary>
        /// <param name="WheelType">Wheel base type</param>
        /// <param name="SEN">Selected SEN</param>
        public static int CurrentMaxWheelAngleGet(uint WheelType, int SEN)
        {
            // Max. SEN for wheel base type
            int iSEN = FSUtilWheelBaseMaxRotationGet(WheelType);

            // When the adapter reports no multiple top-level collection for this wheel type, the
            // base maximum is returned whatever SEN was asked for. Otherwise SEN passes through
            // unchanged below max+10. Example with a maximum of 900: SEN 905 returns 905. SEN 910
            // or more returns 1080 on a direct-drive base and 900 on any other. SEN is never
            // clamped from below.
            if (false == FSUtilHasWheelBaseMultipleTopLevelCollection(WheelType))
            {
                return iSEN;
            }

            // Special SEN feature for DD wheel bases greater than MaxSEN
            int iMaxSen = iSEN + 10;

            if (SEN >= iMaxSen)
            {
                if (false == FSUtilIsWheelBaseDirectDrive(WheelType, 0u))
                {
                    return iSEN;
                }
                else
                {
                    return 1080;
                }
            }
            else
            {
                return SEN;
            }
        }

        /// <summary>
        /// Iterate all supported SEN ticks
        /// </summary>
        public static List<double> SENTickFrequencyGet()
        {
            // The first loop adds 100 values, 90 to 1080 in steps of 10. The second adds 16
            // values, 1170 to 2520 in steps of 90. That gives 116 ascending ticks, and the spacing
            // widens right after 1080, the value CurrentMaxWheelAngleGet returns for a
            // direct-drive base above its maximum.
            List<double> supportedTicks = new List<double>();

            // Add min SEN for wheel bases
            for (int iSEN = 90; iSEN <= 1080; iSEN = iSEN + 10)
            {
                supportedTicks.Add(iSEN);
            }

            // Add steering wheel rotation for DD Pro
            for (int iSEN = 1170; iSEN <= 2520; iSEN = iSEN + 90)
            {
                supportedTicks.Add(iSEN);
            }

            return supportedTicks;
        }
        #endregion picture


        #region special firmware features

        /// <summary>
        /// Descide if steering wheel has main device variants
        /// </summary>
        /// <param name="SteeringWheelType">Steering wheel type</param>
        /// <param name="SteeringWheelModuleType">Steering wheel module type</param>
        public static bool HasSteeringWheelVariant(uint SteeringWheelType, uint SteeringWheelModuleType)
        {
            // Do not offer variants for external inputs
            if (SteeringWheelModuleType > 0)
            {
                // The parameter is unsigned, so any non-zero module type returns false before the
                // rim is checked; only module 0 lets the rim list decide.
                return false;
            }

            // Nine rims offer variants. PSWBMW, PSWBENT, CSSWFORMV3 and any rim not listed return
            // false even with no module.
            if (FS_WHEEL_SWTYPE.CSWRFORMV2 == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSWRFORM == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRP1X == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRMCL == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRMCLV1_1 == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSWRUHX == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRWRC == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRP1PS4 == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRUH == SteeringWheelType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide if bte pedal brake range feature is supported
        /// </summary>
        /// <param name="WheelBasePedalsType">Connected pedal type (if any)</param>
        public static bool HasTuningMenuBRF(uint WheelBasePedalsType)
        {
            // The same five pedal types as HasClutchPedal. ANALOG and CSLEP, which
            // IsPedalsConnected accepts, are excluded, so connected pedals of those types get no
            // brake-range menu.
            if (FS_PEDALSTYPE.CSLEPLC == WheelBasePedalsType ||
                FS_PEDALSTYPE.CSPV3 == WheelBasePedalsType || 
                FS_PEDALSTYPE.CSLPLCK == WheelBasePedalsType || 
                FS_PEDALSTYPE.CSLEPV2 == WheelBasePedalsType || 
                FS_PEDALSTYPE.PODIUMPEDALS  == WheelBasePedalsType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide if clutch paddles available
        /// </summary>
        /// <param name="SteeringWheelType">Steering wheel type</param>
        public static bool HasClutchPaddles(uint SteeringWheelType)
        {
            // Four rims have clutch paddles. Has4PosAcpSwitch shares the first three but replaces
            // PSWBMW with CSWRFORMV2, so the two answers differ for those two rims.
            if (FS_WHEEL_SWTYPE.CSLRMCL == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRMCLV1_1 == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLSWGT3 == SteeringWheelType ||
                FS_WHEEL_SWTYPE.PSWBMW == SteeringWheelType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide if steering wheel has 4 pos acp switch
        /// </summary>
        /// <param name="SteeringWheelType">Steering wheel type</param>
        public static bool Has4PosAcpSwitch(uint SteeringWheelType)
        {
            if (FS_WHEEL_SWTYPE.CSLRMCL == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLRMCLV1_1 == SteeringWheelType ||
                FS_WHEEL_SWTYPE.CSLSWGT3 == SteeringWheelType||
                FS_WHEEL_SWTYPE.CSWRFORMV2 == SteeringWheelType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check for Jalnerio Podium Pedals, CSL Pedals Load Cell, CS Pedals V3, CSL Pedals Load Cell Kit, CSL Pedals V2 pedals
        /// </summary>
        /// <param name="PedalsType">Pedals type</param>
        public static bool HasClutchPedal(uint PedalsType)
        {
            // The set must stay identical to HasTuningMenuBRF's list. Adding a pedal type to one
            // without the other makes the clutch and brake-range menus disagree.
            if (FS_PEDALSTYPE.PODIUMPEDALS == PedalsType ||
                FS_PEDALSTYPE.CSPV3 == PedalsType || 
                FS_PEDALSTYPE.CSLEPLC == PedalsType ||
                FS_PEDALSTYPE.CSLPLCK == PedalsType ||
                FS_PEDALSTYPE.CSLEPV2 == PedalsType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide compatible mode of firmware pedal config
        /// </summary>
        /// <param name="BaseType">Wheel base type</param>
        public static uint CompModeBaseTypeGet(long BaseType)
        {
            // Maps a base code, taken as long, to the FS_WHEEL_TYPE code that PicWheelBaseGet and
            // PicWheelBaseMotorGet expect. Several bases collapse into one: both CSLE revisions
            // become CSLE, and PDD1 and PDD1_PS4 both become DD10. Example: PDD1_PS4 yields DD10,
            // which PicWheelBaseGet turns into DD10.jpg.
            if (FS_WHEEL_BASETYPE.CSWV2 == BaseType)
            {
                return FS_WHEEL_TYPE.CSWV2;
            }
            else if (FS_WHEEL_BASETYPE.CSWV25 == BaseType)
            {
                return FS_WHEEL_TYPE.CSWV25;
            }
            else if (FS_WHEEL_BASETYPE.CSLE_1_0 == BaseType)
            {
                return FS_WHEEL_TYPE.CSLE;
            }
            else if (FS_WHEEL_BASETYPE.CSLE_1_1 == BaseType)
            {
                return FS_WHEEL_TYPE.CSLE;
            }
            else if (FS_WHEEL_BASETYPE.CSLEPS4 == BaseType)
            {
                return FS_WHEEL_TYPE.CSLEPS4;
            }
            else if (FS_WHEEL_BASETYPE.PDD1 == BaseType)
            {
                return FS_WHEEL_TYPE.DD10;
            }
            else if (FS_WHEEL_BASETYPE.PDD1_PS4 == BaseType)
            {
                return FS_WHEEL_TYPE.DD10;
            }
            else if (FS_WHEEL_BASETYPE.PDD2 == BaseType)
            {
                return FS_WHEEL_TYPE.DD20;
            }
            else if (FS_WHEEL_BASETYPE.GTDDPRO == BaseType)
            {
                return FS_WHEEL_TYPE.GTDDPRO;
            }
            else if (FS_WHEEL_BASETYPE.CSLDD == BaseType)
            {
                return FS_WHEEL_TYPE.DDCSL;
            }
            else if (FS_WHEEL_BASETYPE.CSDD == BaseType ||
                FS_WHEEL_BASETYPE.CSDDPLUS == BaseType || 
                FS_WHEEL_BASETYPE.PDD25 == BaseType || 
                FS_WHEEL_BASETYPE.PDD25PLUS == BaseType || 
                FS_WHEEL_BASETYPE.MIATA == BaseType || 
                FS_WHEEL_BASETYPE.MIATAPS == BaseType)
            {
                // This explicit group and the final fallback both return GENERIC, so the result
                // cannot tell these six bases apart from an unknown code.
                return FS_WHEEL_TYPE.GENERIC;
            }

            return FS_WHEEL_TYPE.GENERIC;
        }

        /// <summary>
        /// Descide if has main rotary and three DInput buttons
        /// </summary>
        /// <param name="SteeringWheelType">Wheel rim type</param>
        /// <param name="SwModuleType">Wheel rim button module type</param>
        public static bool HasWheelRim3RotariesCheck(uint SteeringWheelType, uint SwModuleType)
        {
            // A CSSWFORMV3 rim, a PSWBMW rim or a PBMR module each suffice; the module alone is
            // enough whatever rim it sits on.
            if (SteeringWheelType == FS_WHEEL_SWTYPE.CSSWFORMV3 ||
                SteeringWheelType == FS_WHEEL_SWTYPE.PSWBMW ||
                SwModuleType == FS_WHEEL_SW_MODULETYPE.PBMR)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide if it EUFE module
        /// </summary>
        /// <param name="SwModuleType">Wheel rim button module type</param>
        public static bool IsWheelModuleEufe(uint SwModuleType)
        {
            // Only PBMR. Every module that makes this true also makes HasWheelRim3RotariesCheck
            // and IsWheelRimButtonLedSupported true.
            if (SwModuleType == FS_WHEEL_SW_MODULETYPE.PBMR)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide if has main, two mini rotaries and two dial rotaries
        /// </summary>
        /// <param name="SteeringWheelType">Wheel rim type</param>
        public static bool HasWheelRim4RotariesCheck(uint SteeringWheelType)
        {
            if (SteeringWheelType == FS_WHEEL_SWTYPE.PSWBENT)
            {
                // Only PSWBENT, the same single rim that HasWheelRimEncoderOnlyRotariesCheck
                // accepts, so the two checks always agree.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide if has 4 rotaries with encoders only
        /// </summary>
        /// <param name="SteeringWheelType">Steering wheel type</param>
        public static bool HasWheelRimEncoderOnlyRotariesCheck(uint SteeringWheelType)
        {
            if (SteeringWheelType == FS_WHEEL_SWTYPE.PSWBENT)
            {
                // Identical test to HasWheelRim4RotariesCheck: PSWBENT is true and every other rim
                // is false.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Descide number of ticks associated with brake range feature parameters
        /// </summary>
        /// <param name="PedalType">Pedal type</param>
        public static int BRFTickFrequencyGet(uint PedalType)
        {
            // CSPV3 and PODIUMPEDALS step by 1, CSLEPLC by 10, and every other type by 5. Types
            // that HasTuningMenuBRF rejects still get 5, so callers decide visibility separately.
            if (FS_PEDALSTYPE.CSPV3 == PedalType || FS_PEDALSTYPE.PODIUMPEDALS == PedalType)
            {
                return 1;
            }
            else if (FS_PEDALSTYPE.CSLEPLC == PedalType)
            {
                return 10;
            }
            else
            {
                return 5;
            }
        }

        /// <summary>
        /// Descide number of ticks associated with brake range feature parameters
        /// </summary>
        /// <param name="PedalType">Pedal type</param>
        public static int BRGTickFrequencyGet(uint PedalType)
        {
            // Only CSLEPLC differs. CSPV3 and PODIUMPEDALS get 5 here but 1 from
            // BRFTickFrequencyGet.
            if (FS_PEDALSTYPE.CSLEPLC == PedalType)
            {
                return 10;
            }
            else
            {
                return 5;
            }
        }

        /// <summary>
        /// Check if encoderless steering wheel rim is connected
        /// </summary>
        /// <param name="SteeringWheelType">Steering wheel type</param>
        public static bool IsMPSEncMissing(uint SteeringWheelType)
        {
            // Only CSLRMCL gives true; CSLRMCLV1_1, grouped with it in most other checks here,
            // gives false.
            if (FS_WHEEL_SWTYPE.CSLRMCL == SteeringWheelType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check for QR compatible wheel rim without extra buttons
        /// </summary>
        /// <param name="rimType">Wheel rim type</param>
        public static bool IsSteeringWheelPlasticQrCompatible(uint rimType)
        {
            // Five rims pass. CSSWF1ESV2 appears in no other list in this class, and CSWRFORMV2
            // and the P1 rims give false.
            if (FS_WHEEL_SWTYPE.CSLRMCL == rimType ||
                FS_WHEEL_SWTYPE.CSLRMCLV1_1 == rimType||
                FS_WHEEL_SWTYPE.CSLSWGT3 == rimType ||
                FS_WHEEL_SWTYPE.CSLRUH == rimType ||
                FS_WHEEL_SWTYPE.CSSWF1ESV2 == rimType)
            {
                return true;
            }

            return false;
        }
        #endregion special firmware features
    }
}
