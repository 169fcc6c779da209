/*
 * Holds a wheel button-light profile: shared rev-LED limits and flags, plus three LED lists, one
 * per wheel type. LastUsed picks the list that the getters and the setter act on. DeepCopy and
 * SetCurrentButtonLeds store DeepCopy results rather than sharing list objects. SetFromVariant1
 * converts a single-list profile into this form. Its list becomes the BMW set unchanged. The BMR
 * and GTSWX sets are built by overwriting that list's colours with fixed defaults, using a second
 * palette when the main menu's MomoMode is on.
 */
using System.Collections.Generic;
using GameControlService.Features.GameTelemetry;

namespace GameControlService.Features.Feature_ButtonLed
{
  public class FPButtonLedProfile : ProfileBase, IDeepCopy<FPButtonLedProfile>
  {
    public uint MinRawRevLed = 1000;
    public uint MaxRawRevLed = 20000;
    public bool RawModeEnabled = false;
    public bool Enabled = false;

    /// <summary>
    /// Selects the current list: "BMW" and "BMR" pick their own lists, and any other value, null
    /// included, falls through to the GTSWX list.
    /// </summary>
    public string LastUsed = "BMW";

    public List<FPButtonLed> ButtonLedsBMW = new List<FPButtonLed>();
    public List<FPButtonLed> ButtonLedsBMR = new List<FPButtonLed>();
    public List<FPButtonLed> ButtonLedsGTSWX = new List<FPButtonLed>();

    /// <summary>
    /// Scalar fields are copied by value, and each of the three lists is replaced by its DeepCopy
    /// result, so the new profile holds none of this profile's list objects.
    /// </summary>
    public FPButtonLedProfile DeepCopy()
    {
      return new FPButtonLedProfile
      {
        MinRawRevLed = MinRawRevLed,
        MaxRawRevLed = MaxRawRevLed,
        RawModeEnabled = RawModeEnabled,
        Enabled = Enabled,
        LastUsed = LastUsed,
        ButtonLedsBMW = ButtonLedsBMW.DeepCopy(),
        ButtonLedsBMR = ButtonLedsBMR.DeepCopy(),
        ButtonLedsGTSWX = ButtonLedsGTSWX.DeepCopy()
      };
    }
    /// <summary>
    /// Returns the live list, not a copy, so editing its entries edits this profile. The comparison
    /// is case-sensitive, so "bmw" yields the GTSWX list.
    /// </summary>
    public List<FPButtonLed> GetCurrentButtonLeds()
    {
      if (this.LastUsed == "BMW")
      {
        return ButtonLedsBMW;
      }
      else if (this.LastUsed == "BMR")
      {
        return ButtonLedsBMR;
      }
      return ButtonLedsGTSWX;
    }
    /// <summary>
    /// Uses the same selection as GetCurrentButtonLeds, GTSWX fall-through included, and stores a
    /// DeepCopy rather than the caller's list object.
    /// </summary>
    public void SetCurrentButtonLeds(List<FPButtonLed> Leds)
    {
      if (this.LastUsed == "BMW")
      {
        ButtonLedsBMW = Leds.DeepCopy();
      }
      else if (this.LastUsed == "BMR")
      {
        ButtonLedsBMR = Leds.DeepCopy();
      }
      else
      {
        ButtonLedsGTSWX = Leds.DeepCopy();
      }
    }
    /// <summary>
    /// Gathers each current LED's ConstantColor in list order, so index i of the result belongs to
    /// button i; an empty current list gives an empty result.
    /// </summary>
    public List<FPButtonLedColor> GetConstantColor()
    {
      List<FPButtonLedColor> Leds = new List<FPButtonLedColor>();
      foreach (FPButtonLed LedPos in GetCurrentButtonLeds())
      {
        Leds.Add(LedPos.ConstantColor);
      }
      return Leds;
    }

    /// <summary>
    /// Needs variant1.ButtonLeds to hold at least twelve entries, because the default routines
    /// index entries 0 to 11.
    /// </summary>
    public void SetFromVariant1(FPButtonLedProfileVariant1 variant1)
    {
      FPButtonLedProfileVariant1 PbmrLeds = new FPButtonLedProfileVariant1();
      FPButtonLedProfileVariant1 GtswxLeds = new FPButtonLedProfileVariant1();

      // Both locals now refer to variant1 itself, so each default routine below edits
      // variant1.ButtonLeds in place, and the steps must run in this order.
      PbmrLeds = variant1;
      GtswxLeds = variant1;

      MinRawRevLed = variant1.MinRawRevLed;
      MaxRawRevLed = variant1.MaxRawRevLed;

      RawModeEnabled = variant1.RawModeEnabled;
      Enabled = variant1.Enabled;

      this.LastUsed = "BMW";
      // Copied before any default routine runs, so the BMW set keeps the colours variant1 arrived
      // with.
      this.ButtonLedsBMW = variant1.ButtonLeds.DeepCopy();

      // MomoMode picks the palette for each derived set and is read again before the GTSWX
      // defaults.
      if (!PCUiUserControlTabMainMenu.Instance.MomoMode)
      {
        SetPbmrDefault(PbmrLeds);
      }
      else
      {
        SetPbmrDefaultMoMo(PbmrLeds);
      }
      // Taken right after the BMR defaults and before the GTSWX routine overwrites the same list;
      // taking it later would give BMR the GTSWX colours.
      this.ButtonLedsBMR = PbmrLeds.ButtonLeds.DeepCopy();

      if (!PCUiUserControlTabMainMenu.Instance.MomoMode)
      {
        SetGtswxDefault(GtswxLeds);
      }
      else
      {
        SetGtswxDefaultMoMo(GtswxLeds);
      }
      // After this line, variant1 itself is left holding the GTSWX default colours.
      this.ButtonLedsGTSWX = GtswxLeds.ButtonLeds.DeepCopy();
    }

    /// <summary>
    /// Writes only ConstantColor on entries 0 to 11, leaving every other LED field as it was. Each
    /// channel is set to 0 or 15 and brightness is 12 throughout; for example, entry 3 gets red and
    /// green at 15 with blue at 0.
    /// </summary>
    private void SetPbmrDefault(FPButtonLedProfileVariant1 PbmrLeds)
    {
      //left
      PbmrLeds.ButtonLeds[0].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[0].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[0].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[0].ConstantColor.Brigthness=12;
      //logic
      PbmrLeds.ButtonLeds[1].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[1].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[1].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[1].ConstantColor.Brigthness=12;
      //line1
      PbmrLeds.ButtonLeds[2].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[2].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[2].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[2].ConstantColor.Brigthness=12;
      //line2
      PbmrLeds.ButtonLeds[3].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[3].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[3].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[3].ConstantColor.Brigthness=12;
      //line3
      PbmrLeds.ButtonLeds[4].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[4].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[4].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[4].ConstantColor.Brigthness=12;
      //line4
      PbmrLeds.ButtonLeds[5].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[5].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[5].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[5].ConstantColor.Brigthness=12;
      PbmrLeds.ButtonLeds[6].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[6].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[6].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[6].ConstantColor.Brigthness=12;
      PbmrLeds.ButtonLeds[7].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[7].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[7].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[7].ConstantColor.Brigthness=12;
      PbmrLeds.ButtonLeds[8].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[8].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[8].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[8].ConstantColor.Brigthness=12;
      //right
      PbmrLeds.ButtonLeds[9].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[9].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[9].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[9].ConstantColor.Brigthness=12;
      //logic
      PbmrLeds.ButtonLeds[10].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[10].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[10].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[10].ConstantColor.Brigthness=12;
      PbmrLeds.ButtonLeds[11].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[11].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[11].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[11].ConstantColor.Brigthness=12;
    }

    /// <summary>
    /// Lights only entries 0 to 3, with all three channels at 15 and brightness 12.
    /// </summary>
    private void SetGtswxDefault(FPButtonLedProfileVariant1 GtswxLeds)
    {
      //left
      GtswxLeds.ButtonLeds[0].ConstantColor.Red = 15;
      GtswxLeds.ButtonLeds[0].ConstantColor.Green = 15;
      GtswxLeds.ButtonLeds[0].ConstantColor.Blue = 15;
      GtswxLeds.ButtonLeds[0].ConstantColor.Brigthness = 12;
      //logic
      GtswxLeds.ButtonLeds[1].ConstantColor.Red = 15;
      GtswxLeds.ButtonLeds[1].ConstantColor.Green = 15;
      GtswxLeds.ButtonLeds[1].ConstantColor.Blue = 15;
      GtswxLeds.ButtonLeds[1].ConstantColor.Brigthness = 12;
      //line1
      GtswxLeds.ButtonLeds[2].ConstantColor.Red = 15;
      GtswxLeds.ButtonLeds[2].ConstantColor.Green = 15;
      GtswxLeds.ButtonLeds[2].ConstantColor.Blue = 15;
      GtswxLeds.ButtonLeds[2].ConstantColor.Brigthness = 12;
      //line2
      GtswxLeds.ButtonLeds[3].ConstantColor.Red = 15;
      GtswxLeds.ButtonLeds[3].ConstantColor.Green = 15;
      GtswxLeds.ButtonLeds[3].ConstantColor.Blue = 15;
      GtswxLeds.ButtonLeds[3].ConstantColor.Brigthness = 12;
      //line3
      for (int i = 4; i < 12; i++)
      {
        // Brightness is zeroed along with each channel, so entries 4 to 11 end up fully dark.
        GtswxLeds.ButtonLeds[i].ConstantColor.Red = 0;
        GtswxLeds.ButtonLeds[i].ConstantColor.Green = 0;
        GtswxLeds.ButtonLeds[i].ConstantColor.Blue = 0;
        GtswxLeds.ButtonLeds[i].ConstantColor.Brigthness = 0;
      }
    }

    /// <summary>
    /// Same twelve-entry layout as SetPbmrDefault, but several entries mix in intermediate channel
    /// levels from 3 to 9; brightness stays 12 on every entry.
    /// </summary>
    private void SetPbmrDefaultMoMo(FPButtonLedProfileVariant1 PbmrLeds)
    {
      //left
      PbmrLeds.ButtonLeds[0].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[0].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[0].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[0].ConstantColor.Brigthness=12;
      //logic
      PbmrLeds.ButtonLeds[1].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[1].ConstantColor.Green=7;
      PbmrLeds.ButtonLeds[1].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[1].ConstantColor.Brigthness=12;
      //line1
      PbmrLeds.ButtonLeds[2].ConstantColor.Red=5;
      PbmrLeds.ButtonLeds[2].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[2].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[2].ConstantColor.Brigthness=12;
      //line2
      PbmrLeds.ButtonLeds[3].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[3].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[3].ConstantColor.Blue=9;
      PbmrLeds.ButtonLeds[3].ConstantColor.Brigthness=12;
      //line3
      PbmrLeds.ButtonLeds[4].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[4].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[4].ConstantColor.Blue=15;
      PbmrLeds.ButtonLeds[4].ConstantColor.Brigthness=12;
      //line4
      PbmrLeds.ButtonLeds[5].ConstantColor.Red=9;
      PbmrLeds.ButtonLeds[5].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[5].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[5].ConstantColor.Brigthness=12;
      //line5
      PbmrLeds.ButtonLeds[6].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[6].ConstantColor.Green=4;
      PbmrLeds.ButtonLeds[6].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[6].ConstantColor.Brigthness=12;
      //line6
      PbmrLeds.ButtonLeds[7].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[7].ConstantColor.Green=3;
      PbmrLeds.ButtonLeds[7].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[7].ConstantColor.Brigthness=12;
      //line7
      PbmrLeds.ButtonLeds[8].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[8].ConstantColor.Green=0;
      PbmrLeds.ButtonLeds[8].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[8].ConstantColor.Brigthness=12;
      //right
      PbmrLeds.ButtonLeds[9].ConstantColor.Red=0;
      PbmrLeds.ButtonLeds[9].ConstantColor.Green=15;
      PbmrLeds.ButtonLeds[9].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[9].ConstantColor.Brigthness=12;
      //logic
      PbmrLeds.ButtonLeds[10].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[10].ConstantColor.Green=5;
      PbmrLeds.ButtonLeds[10].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[10].ConstantColor.Brigthness=12;
      //line8
      PbmrLeds.ButtonLeds[11].ConstantColor.Red=15;
      PbmrLeds.ButtonLeds[11].ConstantColor.Green=7;
      PbmrLeds.ButtonLeds[11].ConstantColor.Blue=0;
      PbmrLeds.ButtonLeds[11].ConstantColor.Brigthness=12;
    }

    /// <summary>
    /// As in SetGtswxDefault, only entries 0 to 3 get a colour; this palette differs only in those
    /// four entries.
    /// </summary>
    private void SetGtswxDefaultMoMo(FPButtonLedProfileVariant1 GtswxLeds)
    {
      //left
      GtswxLeds.ButtonLeds[0].ConstantColor.Red = 15;
      GtswxLeds.ButtonLeds[0].ConstantColor.Green = 5;
      GtswxLeds.ButtonLeds[0].ConstantColor.Blue = 0;
      GtswxLeds.ButtonLeds[0].ConstantColor.Brigthness = 12;
      //logic
      GtswxLeds.ButtonLeds[1].ConstantColor.Red = 15;
      GtswxLeds.ButtonLeds[1].ConstantColor.Green = 0;
      GtswxLeds.ButtonLeds[1].ConstantColor.Blue = 0;
      GtswxLeds.ButtonLeds[1].ConstantColor.Brigthness = 12;
      //line1
      GtswxLeds.ButtonLeds[2].ConstantColor.Red = 5;
      GtswxLeds.ButtonLeds[2].ConstantColor.Green = 0;
      GtswxLeds.ButtonLeds[2].ConstantColor.Blue = 15;
      GtswxLeds.ButtonLeds[2].ConstantColor.Brigthness = 12;
      //line2
      GtswxLeds.ButtonLeds[3].ConstantColor.Red = 0;
      GtswxLeds.ButtonLeds[3].ConstantColor.Green = 15;
      GtswxLeds.ButtonLeds[3].ConstantColor.Blue = 5;
      GtswxLeds.ButtonLeds[3].ConstantColor.Brigthness = 12;
      //line3
      for (int i = 4; i < 12; i++)
      {
        // Entries 4 to 11 get zero on every channel and on brightness, the same as in the non-MoMo
        // routine.
        GtswxLeds.ButtonLeds[i].ConstantColor.Red = 0;
        GtswxLeds.ButtonLeds[i].ConstantColor.Green = 0;
        GtswxLeds.ButtonLeds[i].ConstantColor.Blue = 0;
        GtswxLeds.ButtonLeds[i].ConstantColor.Brigthness = 0;
      }
    }
  }
}
