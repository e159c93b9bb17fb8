public enum ESwrveDeeplinks
{
    // TOP PRIORITY : KEEP COMMENT FOR DEBUGGER

    purchaseiap,

    /// <summary>
    /// Values follow declaration order, with purchaseiap at zero and campaignid at 1.
    /// </summary>
    campaignid,

    PNcampaign,

    IAMcampaign,

    iosNotification,

    crosspromo,

    _p,

    cheat_menu,
}
