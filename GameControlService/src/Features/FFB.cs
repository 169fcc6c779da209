namespace GameControlService.Features
{
    public struct FFB
    {
        // Legacy Format 1520, size of 16bit signed value => max of 32767
        public const int MAX_DAMPER_STRENGTH = 10000;
    }
}
