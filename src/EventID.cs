namespace SydaTia.Game
{
    /// <summary>
    /// Game events sent through the EventSystem; CreditEventID starts at 1000 so the int keys never meet.
    /// </summary>
    public enum EventID
    {
        OnAddCoinNum = 0,
        OnAddDiamondNum,
        OnAddRedPackPower,
        OnAddScore,
        OnBonusItemClicked,
        OnChangePropItemTapped,
        OnChangeToolCountChange,
        OnClassicModeGameRestart,
        OnClassicModeLevelFinish,
        OnClassicModeNextLevel,
        OnClassicModeRefreshPropCount,
        OnDayRefresh,
        OnHammerToolCountChange,
        OnShowCheerSpine,
        OnSpawnScoreItem,
        OnStartClassicModeClearGuide,
        OnStartClassicModeGameRedpackGuide,
        OnAddCubeModeScore,
        OnShowToolTips,
        OnAddLevel,
        OnTimeRefresh,
    }
}
