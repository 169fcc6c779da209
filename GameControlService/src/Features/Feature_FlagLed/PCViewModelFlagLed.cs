/*
 * Hands a flag LED profile set from the app to the profile handler, which passes it to the flag
 * LED controller. The class keeps no flag container of its own, so profile changes are not
 * listened to, and the game and wheel event methods are kept for their callers but do nothing.
 */
namespace GameControlService.Features.Feature_FlagLed
{
    public class PCViewModelFlagLed
    {
        public IVelvalioProfileHandler _ProfileHandler;

        public PCViewModelFlagLed(IVelvalioProfileHandler profileHandler)
        {
            _ProfileHandler = profileHandler;
        }

        /// <summary>Sends the profile to the handler as the flag LED part of an otherwise empty aggregation.</summary>
        public void SetPropertyFlagLedController(FlagLedsProfile Profile)
        {
            FeaturePropertyAggregation SendProperty = new FeaturePropertyAggregation(null, null, null, null, null, null, null);
            SendProperty.FlagLedCopySet = Profile;
            _ProfileHandler.FeaturePropertySet(SendProperty);
        }

        public void EventGameDetected(int MajorId, int MinorId, short GameSupportType)
        {
        }

        public void EventGameRemoved()
        {
        }

        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {
        }

        public void EventWheelRemoved()
        {
        }
    }
}
