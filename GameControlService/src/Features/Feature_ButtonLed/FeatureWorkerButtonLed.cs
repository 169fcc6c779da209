/*
 * Drives button lights from commands on each Work call. A command holds per-button colours with
 * flashing flags and a flash cycle, and yields a colour strip for the current phase. The worker
 * keeps the latest command and any pending save command; each tick checks the device and output
 * flags, prefers the pending save, writes the strip and, for a save, stores the values once.
 */
using System.Collections.Generic;
using System.Threading;

namespace GameControlService.Features.Feature_ButtonLed
{
  public class FeatureCommandButtonLedState
  {
    public FPButtonLedColor Color { get; set; }
    public bool IsFlashing { get; set; }
  }
  //Hold patter for x ms on and x ms off. Color is translated to straip
  public class FeatureCommandButtonLed
  {
    public List<FeatureCommandButtonLedState> BLEDState;
    /// <summary>
    /// On and off times make one flash cycle; the defaults 1000 and 0 keep every entry in its on
    /// phase.
    /// </summary>
    public float TimeOnInms = 1000;
    public float TimeOffInms = 0;
    public bool Save = false;
    public FeatureCommandButtonLed(List<FPButtonLedColor> bLEDState)
    {
      this.BLEDState = FromColorList(bLEDState);
    }
    public FeatureCommandButtonLed(List<FPButtonLedColor> bLEDState, bool Save)
    {
      this.BLEDState = FromColorList(bLEDState);
      this.Save = Save;
    }

    private static List<FeatureCommandButtonLedState> FromColorList(List<FPButtonLedColor> Colors)
    {
      List<FeatureCommandButtonLedState> Result = new List<FeatureCommandButtonLedState>();
      foreach (FPButtonLedColor Color in Colors)
      {
        Result.Add(new FeatureCommandButtonLedState() { Color = Color });
      }
      return Result;
    }

    /// <summary>
    /// Keeps list length and order. In the off phase, flashing entries become a default-constructed
    /// FPButtonLedColor, while steady ones keep their colour.
    /// </summary>
    public List<FPButtonLedColor> GetColorList(bool IsFlashOnTime)
    {
      List<FPButtonLedColor> Result = new List<FPButtonLedColor>();
      foreach (FeatureCommandButtonLedState command in this.BLEDState)
      {
        if (IsFlashOnTime || !command.IsFlashing)
        {
          Result.Add(command.Color);
        }
        else
        {
          Result.Add(new FPButtonLedColor());
        }
      }
      return Result;
    }
  }

  public class FeatureWorkerButtonLed
  {
    readonly object _DeviceLocker = new object();
    IDeviceAdapterButtonLed _Adapter = new NoButtonLedDeviceAdapter();
    FeatureCommandButtonLed _LedState = null;
    FeatureCommandButtonLed _LedSaveState = null;

    public void SetLedState(List<FPButtonLedColor> ConstColor)
    {
      this._LedState = new FeatureCommandButtonLed(ConstColor);
    }
    public void SetLedState(FeatureCommandButtonLed Command)
    {
      lock (this._DeviceLocker)
      {
        // A saving command is also parked in _LedSaveState, so the next Work call that reaches the
        // device writes and saves it; _LedState keeps showing it afterwards.
        if (Command.Save)
        {
          this._LedSaveState = Command;
        }
        this._LedState = Command;
      }
    }
    public void DeviceSet(IDeviceAdapterButtonLed LedAdapter)
    {
      lock (this._DeviceLocker)
      {
        this._Adapter = LedAdapter;
        this._Adapter.SetRevLedMode(false);
      }
    }

    public void Stop()
    {
      lock (this._DeviceLocker)
      {
        if (this._Adapter.IsAvailable())
          this._Adapter.SetOff();
      }
    }

    public void Work(double Time, double DeltaTime)
    {
      lock (this._DeviceLocker)
      {
        if (!this._Adapter.IsAvailable()) return;
        if (!GameControlMain.IsDisplayOutputEnabled)
        {
          this._Adapter.SetOff();
          return;
        }
        if (!GameControlMain.ActiveGameHardWareSupportEnabled) return;
        bool SaveState = false;
        FeatureCommandButtonLed LedState = this._LedState;
        FeatureCommandButtonLed LedSaveState = this._LedSaveState;
        if (LedSaveState != null)
        {
          LedState = LedSaveState;
          SaveState = true;
        }

        if (LedState == null)
        {
          this._Adapter.SetOff();
          return;
        }
        // Time is in seconds and the timings in ms. With on 500, off 500 and Time 1.3, 1300 % 1000
        // = 300, which is the on phase; Time 1.7 gives 700, the off phase. If both timings are 0,
        // the modulo is NaN and the test is false.
        bool IsFlashOnTime = ((Time * 1000.0) % (LedState.TimeOnInms + LedState.TimeOffInms)) <= LedState.TimeOnInms;

        this._Adapter.SetLedColorStrip(LedState.GetColorList(IsFlashOnTime));
        if (SaveState)
        {
          // The 100 ms pause runs while the lock is held, so SetLedState(Command) and DeviceSet
          // wait for it.
          Thread.Sleep(100);
          this._Adapter.SaveValues();
        }
        // Cleared on every tick that gets this far, so a save is written once; the earlier returns
        // leave a pending save for a later tick.
        this._LedSaveState = null;
      }
    }
  }
}
