/*
 * Enumerates campaign limit kinds, each pinned to an explicit integer from 0 to 6.
 */
namespace MarketingBO {
    public enum CampaignLimit {

        Time=0,
        Day=1,
        Week=2,
        Month=3,
        OnlyOnce=4,
        Always=5,
        NoExistence=6,
    }
}
