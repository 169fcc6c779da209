using System;

namespace GameControlService.Features
{
    public interface IFanalabProfileHandler
    {
        void FeaturePropertySet(FeaturePropertyAggregation Property);
        FeaturePropertyAggregation FeaturePropertyGet();
        void RegisterPropertyChanged(PropertiesChangedDelegate Delegate);
    }
}
