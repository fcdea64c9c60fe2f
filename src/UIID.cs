namespace SydaTia.Game
{
    /// <summary>
    /// Panel ids; a panel's prefab is loaded from "UI/" + the id name.
    /// </summary>
    public enum UIID
    {
        Claim,
        ClassicModeGamePanel,
        CommitDataPanel,
        CreditPanel,
        CubeModeToolPanel,
        GameOverPanel,
        GetRedPackPanel,
        OutOfPropTips,
        PuzzlePopupPanel,
        Setting,
        MainGamePanel,
        GetBonusPanel,
        CubeModeGamePanel,
        CubeModeRevivePanel,
        CubeModeSetting,
    }
}
