/*
 * Declares a parameterless void callback type for tuning menu data arrival.
 */
namespace GameControlService.Features.Feature_TuningMenu
{
    public delegate void DelegateTuningMenuDataArrived();
}
