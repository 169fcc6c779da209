/*
 * Five ITM display families, numbered 0 to 4 implicitly.
 */
namespace GameControlService.Features
{
    public enum ItmDisplay
    {
        Base,
        Bme,
        Bentley,
        Gtswx,
        FormV3
    }
}
