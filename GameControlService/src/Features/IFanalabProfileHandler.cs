/*
 * Profile handler contract: get or set a FeaturePropertyAggregation, and register a
 * PropertiesChangedDelegate, which itself receives one.
 */
using System;

namespace GameControlService.Features
{
    public interface IVelvalioProfileHandler
    {
        void FeaturePropertySet(FeaturePropertyAggregation Property);
        FeaturePropertyAggregation FeaturePropertyGet();
        void RegisterPropertyChanged(PropertiesChangedDelegate Delegate);
    }
}
