namespace GameControlService.Features
{
    public static class GTActivateThreshold
    {
        public const double MinSpeedWheelSpin = 5.0; // Minimum Speed needed to activate Wheel Spin,
        // the minimum Speed to recognize wheelspin beeing active prevents false positive 
        // because GT Sport is sending also Data during standing still

        public const double MinSpeedWheelLock = 10.0; // if vehicle is slower than this value do not trigger Wheel Lock Warning
        // Value is derived because the car while standing moves a little bit forward and back and so slip ratio
        // is to high
        // Value is determined by tests, sports car with ABS require a brake value of near 1 to brake down so much
        // that the wheels starts to lose grip. Slower Cars shows slip ratio at slow velocitys
        // but they dont have such a sensitive ABS

        public const double MinBreakWheelLock = 0.0; // if break value is zero do not trigger Wheel Lock Warning
        // GT7 and some other vehicles are in some curves reporting slip ratio above 1 and lower velocitys
        // to solve this issues, we will test how it feel reporting the slip ratio
        // only if the brake is pressed

        public const double MinSlipWheelLock = 0.7; // minimum slip threshold for actiating the warning
    }
}
