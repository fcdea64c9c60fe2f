using Spine;
using Spine.Unity;
using SydaTia.Game;
using UnityEngine;

namespace SydaTia.Example
{
    /// <summary>
    /// The equip part of the scene: an EquipSystem with placeholder skeleton data (one "gun" slot whose
    /// default attachment is blank) dressing a hero; `key F` equips the first hook's sprite.
    /// </summary>
    public static class EquipScene
    {
        public static EquipVisualComponent Hero;

        public static void Build()
        {
            var data = new SkeletonData { Name = "hero" };
            data.AddSlot("gun", "gun");
            data.DefaultSkin = new Skin("default");
            data.DefaultSkin.SetAttachment(0, "gun", new Attachment("gun"));
            var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.skeletonData = data;

            Hero = new GameObject("Hero").AddComponent<EquipVisualComponent>();
            Hero.skeletonAnimation = Hero.gameObject.AddComponent<SkeletonAnimation>();
            Hero.skeletonAnimation.skeletonDataAsset = asset;
            Hero.templateSkinName = "default";

            var equip = new GameObject("EquipSystem").AddComponent<EquipSystem>();
            equip.skeletonDataAsset = asset;
            equip.target = Hero;
            equip.equippables.Add(new EquipSystem.EquipHook { slot = "gun", templateSkin = "default", templateAttachment = "gun", sprite = new Sprite { name = "gun_sprite" } });
        }

        /// <summary>
        /// The hero's slots and the sprite each one shows.
        /// </summary>
        public static void Show(System.Text.StringBuilder sb)
        {
            foreach (var slot in Hero.skeletonAnimation.Skeleton.Slots)
                sb.Append("equip ").Append(slot.Data.Name).Append(": ").Append(slot.Attachment?.Sprite != null ? slot.Attachment.Sprite.name : "-").Append('\n');
        }
    }
}
