/*
 * Page numbers of the in-wheel display page sets, as the ITM adapter maps subscriptions to pages:
 * BME/GTSWX/FormV3 displays use pages 1 to 6 (6 is their Legacy page, where the display shows its
 * own content), the Bentley display pages 1 to 5 (5 is its Legacy page); analysis pages are 1 to 6.
 */
namespace GameControlService.Features
{
    public enum ITM_BME_PAGE_IDX
    {
        CO2 = 6,
    }

    public enum ITM_BENTLEY_PAGE_IDX
    {
        MAIN = 1,
        ANALYTICS = 3,
        ENGINEERING = 4,
        INFORMATION = 5,
    }

    public enum ITM_PAGE_ANALYSE_IDX
    {
        ACCELERATION = 1,
    }
}
