/*
 * Groups one enabled flag with five independent ITMBaseProfile blocks, a general one and four more
 * held side by side. DeepCopy returns a new ITMProfile in which each block is itself deep-copied,
 * so changing a block in the copy never touches the original.
 */
namespace GameControlService.Features
{
    public class ITMProfile : ProfileBase, IDeepCopy<ITMProfile>
    {
        public bool IsEnabled = true;

        public ITMBaseProfile BaseProfile = new ITMBaseProfile();

        public ITMBaseProfile BmeProfile = new ITMBaseProfile();

        public ITMBaseProfile BentleyProfile = new ITMBaseProfile();

        public ITMBaseProfile GtswxProfile = new ITMBaseProfile();

        public ITMBaseProfile FormV3Profile = new ITMBaseProfile();

        public ITMProfile DeepCopy()
        {
            return new ITMProfile
            {
                IsEnabled = IsEnabled,
                BaseProfile = BaseProfile.DeepCopy(),
                BmeProfile = BmeProfile.DeepCopy(),
                BentleyProfile = BentleyProfile.DeepCopy(),
                GtswxProfile = GtswxProfile.DeepCopy(),
                FormV3Profile= FormV3Profile.DeepCopy(),
            };
        }
    }
}
