using Ixberex;
using SydaTia.Game;
using UnityEngine;

namespace SydaTia.Example
{
    /// <summary>
    /// The red packet part of the scene: its panels and the board red packet's prefab.
    /// </summary>
    public static class RedPackScene
    {
        public static void Build()
        {
            Scene.Panel<GetBonusPanel>("GetBonusPanel");
            Scene.Panel<GetRedPackPanel>("GetRedPackPanel");
            Scene.Panel<ClaimPanel>(UIID.Claim.ToString());

            // The credit service's own panels (withdraw, my info) and the framework's mask are not
            // rebuilt: blank panels stand in for them, the service's with their close button.
            Scene.Panel<CreditServicePanel>(CreditUI.CreditWithdrawPanel.ToString());
            Scene.Panel<CreditServicePanel>(CreditUI.MyInfoPanel.ToString());
            Scene.Panel<AbstractPanel>(EngineUI.MaskPanel.ToString());

            // The board red packet: its animation and the collider that a tap hits (over its tile).
            var bonus = Scene.Prefab("BonusItem");
            bonus.AddComponent<BoxCollider2D>();
            Scene.Wire(bonus.AddComponent<BonusItem>());
            EngineHost.Register("Effect/BonusItem", bonus);
        }
    }
}
