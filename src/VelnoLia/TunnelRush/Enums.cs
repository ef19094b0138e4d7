namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Which sections a run plays: Unlocked picks the Ex sections (bought or on a trial).
    /// </summary>
    public enum ExModeState
    {
        Normal,
        Unlocked
    }

    /// <summary>
    /// Saved as ints, so the values must not change.
    /// </summary>
    public enum DailyGiftState
    {
        Lock = 0,
        Available = 1,
        Claimed = 2
    }

    public enum ReviveType
    {
        Free,
        Ads,
        Gold
    }

    public enum SpeedType
    {
        Normal,
        Boost,
        Slow
    }

    public enum UnlockType
    {
    }

    /// <summary>
    /// Setting menu tabs, in the order of SettingMenu.Tabs and its saved tab index.
    /// </summary>
    public enum Tab
    {
        Extra,
        Color,
        Obstacle,
        Background,
        Character
    }

    /// <summary>
    /// Price tags of the Extra tab, in the order of SettingMenu.prices.
    /// </summary>
    public enum Price
    {
        Pro,
        NoAds,
        XColor
    }
}
