/*
 * Drives the rev LEDs of one wheel rim or wheel base by turning a colour strip into per-LED device
 * calls. Every device call goes through PrivateLedCall. It runs the SDK function on the rim or
 * base handle supplied by WheelOutputInterfaces when that wrapper accepts the call, and otherwise
 * runs the native GameControlDll function on the handle given to the constructor. SetLedColorStrip
 * and SetOff first set each LED and then call SubmitToDevice, so per-item changes are pushed in
 * one submit. Two pieces of state carry across calls: the LED count fixed at construction, and
 * _LedIsOn, which tracks the single usable LED on some rims.
 */
using System;
using System.Linq;
using GameControlService;
using GameControlService.Features.Feature_Led;

namespace GameControlService.Features.Feature_RevLed
{
    public class RevLedAdapterCPP : ILedAdapter
    {
        /// <summary>
        /// Native device handle. Zero means unavailable, and every Item* method and SubmitToDevice
        /// then return false without touching the device.
        /// </summary>
        IntPtr _hInterface = System.IntPtr.Zero;

        /// <summary>
        /// LED count read once in the constructor. Strips passed to SetLedColorStrip must have
        /// exactly this many colours, and the per-LED loops run to it.
        /// </summary>
        private int _LedCount = 0;
        /// <summary>
        /// Set while the single LED of a CSL R style rim is lit, so the clearing call is sent only
        /// once after it goes dark.
        /// </summary>
        private bool _LedIsOn = false;
        /// <summary>
        /// Chooses the base or rim SDK wrapper in PrivateLedCall and LedCount, and the on/off-only
        /// path in SetLedColorStrip.
        /// </summary>
        private bool _IsBase = false;
        private ZalmevanDeviceWheelProperties _WheelProperties = new ZalmevanDeviceWheelProperties();

        public RevLedAdapterCPP(IntPtr pRevLedDevice, ZalmevanDeviceWheelProperties wheelProperties, bool isBase)
        {
            _WheelProperties = wheelProperties;
            _hInterface = pRevLedDevice;
            _IsBase = isBase;


            if (_hInterface == IntPtr.Zero)
                return;

            // LedCount reads _IsBase to pick its wrapper, so the fields must be assigned first. A
            // count of zero clears the handle, which makes IsAvaiable false and turns every later
            // item call into a no-op that returns false.
            if (!this.LedCount(ref _LedCount))
            {
                //RevLed informs that it is not connected
                _hInterface = IntPtr.Zero;
                _LedCount = 0;
            }
        }


        /// <summary>
        /// Runs CoreCall on the SDK handle when the base or rim wrapper accepts it, and
        /// FallbackCall on the native handle only when the wrapper returns false. When the wrapper
        /// returns true, Result holds the SDK outcome and the fallback is not tried, even if the
        /// SDK call failed.
        /// </summary>
        private bool PrivateLedCall(Func<IntPtr, int> CoreCall, Func<IntPtr, bool> FallbackCall)
        {
            bool Result = false;
            if (!(
                _IsBase ?
                  LogHelper.WheelOutputInterfaces.WithRevLedBase((handle) =>
                  {
                     // Only an exact SUCCESS code counts as success. The lambda itself always
                     // returns true, so the real outcome travels out through Result.
                     Result = JalnerioSdkDll.JalnerioSdkLibAdapter.FS_ERROR.SUCCESS == CoreCall(handle);
                     return true;
                  })
                 :
                  LogHelper.WheelOutputInterfaces.WithRevLedRim((handle) =>
                   {
                       Result = JalnerioSdkDll.JalnerioSdkLibAdapter.FS_ERROR.SUCCESS == CoreCall(handle);
                       return true;
                   })
                ))
            {
                //Sdk not initialized, use fallback
                Result = FallbackCall(_hInterface);
            }

            return Result;
        }


        /// <summary>
        /// Reports false with LedCount set to 0 whenever the chosen path yields zero LEDs. The
        /// return value of FSItemCountGet is not checked, so only the count it leaves in
        /// SdkLedCount matters.
        /// </summary>
        public bool LedCount(ref int LedCount)
        {
            LedCount = 0;

            // Ask Sdk for Led Count
            int SdkLedCount = 0;
            var SdkHandled = this._IsBase ?
                LogHelper.WheelOutputInterfaces.WithRevLedBase((handle) =>
                {
                   JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemCountGet(handle, ref SdkLedCount);
                   return true;
                }) :
                LogHelper.WheelOutputInterfaces.WithRevLedRim((handle) =>
                {
                     JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemCountGet(handle, ref SdkLedCount);
                    return true;
                });

            // The native count is queried only when the SDK wrapper did not run the lambda.
            int RetValue = SdkHandled ?
                SdkLedCount :
                GameControlDll.RevLedCount(_hInterface);

            if (RetValue == 0)
                return false;

            LedCount = RetValue;
            return true;
        }


        public bool IsAvaiable() {return _hInterface != IntPtr.Zero; }


        public bool SetLedColorStrip(LedColorStrip ledColorStrip, bool IsRevLedFlash, int Brightness)
        {
            // Rejects any strip whose length differs from _LedCount, so the indexing and loops
            // below never run past either the strip or the device.
            if (ledColorStrip.Colors.Count() != _LedCount)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Tried to set LedColor Strip of Wrong Dimension!");
                return false;
            }

            // The wheel type picks one of four paths. IsButtonWheel is later passed as the RGB
            // flag and IsCslRWheel as the single-LED flag of SendColorToDevice.
            bool IsThreeColorWheel = (_WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.DDRGT || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.ARCEE);

            bool IsCslRWheel = (_WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRP1X || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRP1PS4
                    || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRWRC);

            bool IsButtonWheel =  (_WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2 || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWFORMV3 || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2 || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.BENTLEY
                                || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.GTSWX || _WheelProperties.IsWheelRimButtonModuleEnduranceConnected);

            // CSL R rims have one usable LED, so the strip is folded into LED 0. LED 0 takes the
            // colour of LED 3 if that one is lit, then of LED 6 if that one is lit. For example,
            // green, yellow and red at indices 0, 3 and 6 leave red at LED 0. While flashing, LED
            // 0 keeps its own colour.
            if (IsCslRWheel && _IsBase == false)
            {
                LedColor BackupColor1 = new LedColor(0);
                LedColor BackupColor2 = new LedColor(0);
                LedColor BackupColor3 = new LedColor(0);

                var color1 = ledColorStrip.Colors[0];
                var color2 = ledColorStrip.Colors[3];
                BackupColor3 = ledColorStrip.Colors[6];
                if (color2.ColorIndex != (int)PcLedColors.OFF && !IsRevLedFlash)
                {
                    ledColorStrip.Colors[0] = ledColorStrip.Colors[3];
                }
                if (BackupColor3.ColorIndex != (int)PcLedColors.OFF && !IsRevLedFlash)
                {
                    ledColorStrip.Colors[0] = ledColorStrip.Colors[6];
                }

                // ClampColors writes into the same strip object, so the remapped colours reach the
                // send below.
                this.ClampColors(ledColorStrip);


                // Only index 0 is sent, and the result of that send is not checked; this branch
                // reports true once the size check has passed.
                SendColorToDevice(0, ledColorStrip.LedColorGet(0), IsButtonWheel, IsCslRWheel, Brightness);
                SubmitToDevice();
                return true;
            }
            else if (IsThreeColorWheel && _IsBase == false)
            {
                // Three-colour wheels get their strip converted by LedColorAdapter before the
                // normal per-LED send.
                ledColorStrip = LedColorAdapter.ThreeColorLedAdapter(ledColorStrip);

                for (int i = 0; i < _LedCount; i++)
                    SendColorToDevice(i, ledColorStrip.LedColorGet(i), IsButtonWheel, IsCslRWheel, Brightness);

                SubmitToDevice();
                return true;
            }
            else if (_IsBase == true)
            {
                // The base path uses plain on/off per LED and ignores both brightness and colour
                // values.
                for (int i = 0; i < _LedCount; i++)
                    SendColorToBase(i, ledColorStrip.LedColorGet(i));

                SubmitToDevice();
                return true;
            }
            else
            {
                for (int i = 0; i < _LedCount; i++)
                    SendColorToDevice(i, ledColorStrip.LedColorGet(i), IsButtonWheel, IsCslRWheel, Brightness);

                SubmitToDevice();
                return true;
            }
        }


        /// <summary>
        /// Remaps six extended colour indices to base colours for the CSL R path. It loops over
        /// indices 0 to 8, so the strip must hold at least nine colours.
        /// </summary>
        private LedColorStrip ClampColors(LedColorStrip ledColorStrip)
        {
            LedColorStrip ColorStrip = new LedColorStrip(9);
            // ColorStrip now refers to the caller's strip, so every assignment below changes the
            // input in place, whichever name it is written through.
            ColorStrip = ledColorStrip;
            //Inverttion correction
            for (int i = 0; i < 9; i++)
            {
                if (ledColorStrip.Colors[i].ColorIndex == (int)PcLedColors.CYANBLUE)
                { //8
                    ColorStrip.Colors[i].ColorIndex = (int)PcLedColors.YELLOW;
                }
                   
                else if (ledColorStrip.Colors[i].ColorIndex == (int)PcLedColors.PINK)
                {//9
                    ledColorStrip.Colors[i].ColorIndex = (int)PcLedColors.MAGENTA;
                }
                
                else if (ledColorStrip.Colors[i].ColorIndex == (int)PcLedColors.ORANGE)
                {//10
                    ColorStrip.Colors[i].ColorIndex = (int)PcLedColors.BLUE;
                }
                   
                else if (ledColorStrip.Colors[i].ColorIndex == (int)PcLedColors.VIOLET)
                {//11
                    ColorStrip.Colors[i].ColorIndex = (int)PcLedColors.GREEN;
                }
                
                else if (ledColorStrip.Colors[i].ColorIndex == (int)PcLedColors.DARKGREEN)
                {//12
                    ColorStrip.Colors[i].ColorIndex = (int)PcLedColors.RED;
                }
                   
                else if (ledColorStrip.Colors[i].ColorIndex == (int)PcLedColors.TURQUOISE)
                {//13
                    ColorStrip.Colors[i].ColorIndex = (int)PcLedColors.CYAN;
                }
                   
            }
            return ColorStrip;
        }


        /// <summary>
        /// In single-LED mode, only index 0 is acted on, and its colour is sent as
        /// brightness-scaled RGB. Otherwise, RGB-capable wheels get scaled RGB for lit LEDs, and
        /// all other cases fall back to item on/off.
        /// </summary>
        public bool SendColorToDevice(int index, LedColor Color, bool IsRGBWheel, bool IsSingleLedIndex, int Brightness)
        {
            //For CSL R Series Wheels, where only first led is usable, and levnd color is only possible via RGB
            if (IsSingleLedIndex)
            {
                // Other indices are silently accepted so callers can loop over the whole strip.
                if (index != 0)
                    return true;

                if (Color.IsOn())
                {
                    var RGBValues = LedColorAdapter.RGBFromColor(LedColorAdapter.LedColor2RGB(Color));
                    _LedIsOn = true;
                    return ItemColorSet(index, RGBValues.Item1, RGBValues.Item2, RGBValues.Item3, Brightness);
                }
                else if (_LedIsOn == true)
                {
                    _LedIsOn = false;
                    // The overload with colour 0 at 100% brightness is the clearing call, and it
                    // is sent only on the on-to-off transition.
                    return ItemColorSet(0, 0, 100);
                }
                // The LED is already dark, so nothing is sent and false is returned.
                return false;
            }
            //For others with RGB support
            else if (IsRGBWheel && Color.IsOn())
            {
                // Colour is converted from the palette index to an RGB tuple and then scaled in
                // ItemColorSet.
                var RGBValues = LedColorAdapter.RGBFromColor(LedColorAdapter.LedColor2RGB(Color));
                return ItemColorSet(index, RGBValues.Item1, RGBValues.Item2, RGBValues.Item3, Brightness);
            }
            else if (Color.IsOn())
                return ItemSetOn(index);
            else
                return ItemSetOff(index);
        }

        /// <summary>
        /// The base supports only on/off per LED, so the colour matters only through IsOn.
        /// </summary>
        public bool SendColorToBase(int index, LedColor Color)
        {
            if( Color.IsOn())
                return ItemSetOn(index);
            else
                return ItemSetOff(index);
        }

        public bool SetOff()
        {
            // This wheel set is wider than the single-LED set in SetLedColorStrip and also
            // includes CSUHV2 and ARCEE.
            bool IsCslRWheel = (_WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRP1X || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRP1PS4
                                 || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSLRWRC
                                 || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSUHV2 || _WheelProperties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.ARCEE);

            // The &= operator always evaluates its right side, so every LED and the submit are
            // attempted even after an earlier failure, and the result is true only if all of them
            // succeeded.
            bool RetVal = true;

            if (IsCslRWheel && _LedIsOn)
            {
                // A lit single-LED rim is cleared with the colour-0 call instead of item off. If
                // it is not lit, the loop below turns off all LEDs.
                RetVal &= ItemColorSet(0, 0, 100);
                RetVal &= SubmitToDevice();
                _LedIsOn = false;
                return RetVal;
            }
            else
            {
                for (int i = 0; i < _LedCount; i++)
                    RetVal &= ItemSetOff(i);

                RetVal &= SubmitToDevice();
                return RetVal;
            }
        }


        /// <summary>
        /// Turns one LED on through the SDK or the native fallback. It returns false when no device
        /// handle is held or when the chosen call fails.
        /// </summary>
        private bool ItemSetOn(int ItemIndex)
        {
            if (_hInterface == IntPtr.Zero)
                return false;


            if (!this.PrivateLedCall((handle) => {
                return (int)JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSetOn(handle, ItemIndex);
            }, (IntPtr h) =>
            {
                return GameControlDll.RevLedSetOn(h, ItemIndex);
            }))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirror of ItemSetOn for switching one LED off.
        /// </summary>
        private bool ItemSetOff(int ItemIndex)
        {
            if (_hInterface == IntPtr.Zero)
                return false;


            if(!this.PrivateLedCall((handle) => {
                return (int)JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSetOff(handle, ItemIndex);
            },(IntPtr h)=>
            {
                return GameControlDll.RevLedSetOff(h, ItemIndex);
            }))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pushes all staged item changes to the device, so it must follow the per-LED calls for
        /// them to show.
        /// </summary>
        private bool SubmitToDevice()
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error on SubmitToDevice tried to work with unrefrenced interface");
                return false;
            }

            bool RetVal = this.PrivateLedCall((handle) => {
               return (int)JalnerioSdkDll.JalnerioSdkLibAdapter.FSItemSubmitToDevice(handle);
            }, (IntPtr h) => 
            {
               return GameControlDll.RevLedSubmitToDevice(h);
            });

            if (RetVal == false)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error " + RetVal + " on SubmitToDevice");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes 0–255 channel values and a brightness percentage, and sends per-channel
        /// percentages of 0–100.
        /// </summary>
        private bool ItemColorSet(int LedIndex,
                          int RedColor,
                          int GreenColor,
                          int BlueColor,
                          int Brightness)
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error on ItemColorSet tried to work with unrefrenced interface");
                return false;
            }


            //Scale Brightness
            int RedPercentage = RedColor * 100 / 255;
            int GreenPercentage = GreenColor * 100 / 255;
            int BluePercentage = BlueColor * 100 / 255;



            // Integer maths truncates at each step. For example, red 128 at brightness 80 gives
            // 12800/255 = 50, then 50*80/100 = 40.
            RedPercentage = (RedPercentage * Brightness) / 100;
            GreenPercentage = (GreenPercentage * Brightness) / 100;
            BluePercentage = (BluePercentage * Brightness) / 100;

            bool RetVal = false;
            RetVal = this.PrivateLedCall((handle) =>
            {
                return (int)JalnerioSdkDll.JalnerioSdkLibAdapter.
                    FSLedItemColorSet1(handle, LedIndex, RedPercentage, GreenPercentage, BluePercentage);
            }, (IntPtr h) => 
            {
                return GameControlDll.RevLedSetColor1(h, LedIndex, RedPercentage, GreenPercentage, BluePercentage);
            });
            
            if (RetVal == false)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error " + RetVal + " on ItemSetColor");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets an LED from a single colour value and brightness percentage without RGB scaling.
        /// SendColorToDevice and SetOff use it with colour 0 to clear a lit LED.
        /// </summary>
        private bool ItemColorSet(int LedIndex,
                                  int LedColor,
                                  int BrightnessPercentage = 100)
        {
            if (_hInterface == IntPtr.Zero)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error on ItemColorSet tried to work with unrefrenced interface");
                return false;
            }
                

            bool RetVal = false;
            RetVal = this.PrivateLedCall((handle) => {
                return (int)JalnerioSdkDll.JalnerioSdkLibAdapter.
                    FSLedItemColorSet2(handle, LedIndex, LedColor, BrightnessPercentage);
            }, (IntPtr h) =>
            {
                return GameControlDll.RevLedSetColor2(h, LedIndex, LedColor, BrightnessPercentage);
            });

            if (RetVal == false)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "[RevLed Interface]: Error " + RetVal + " on ItemColorSet");
                return false;
            }

            return true;
        }
    }
}
