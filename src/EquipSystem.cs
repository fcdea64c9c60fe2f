/*
 * Swaps Spine attachments on a target character for sprite-based equipment. Equip picks a hook by
 * index and finds its slot in the skeleton data. It then builds a remapped clone of the template
 * attachment, or reuses a cached one, and hands it to the target. Finally it asks the target to
 * optimize its skin. The cache is keyed by hook instance, so each hook's clone is generated once.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using Spine;

namespace SydaTia.Game
{
public class EquipSystem : MonoBehaviour, IHasSkeletonDataAsset
{
    // Skeleton Data
    public SkeletonDataAsset skeletonDataAsset;
    public bool applyPMA = true;
    public Material sourceMaterial;

    public List<EquipHook> equippables = new List<EquipHook>(); // Equippables are defined by their sprite and the slot and template attachment they replace.
    /// <summary>
    /// Entries are only added here, never removed, keyed by EquipHook reference.
    /// </summary>
    public Dictionary<EquipHook, Attachment> cachedAttachments = new Dictionary<EquipHook, Attachment>();

    public EquipVisualComponent target;

    #region IHasSkeletonDataAsset
    SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset { get { return skeletonDataAsset; } }
    #endregion

    #region Equippable

    public enum EquipType
    {
        Gun,
        Goggles,
    }

    [System.Serializable]
    public class EquipHook
    {
        [SpineSlot]
        public string slot;
        [SpineSkin]
        public string templateSkin;
        [SpineAttachment(skinField: "templateSkin")]
        public string templateAttachment;
        public Sprite sprite;
    }
    #endregion

    public void Equip(int index)
    {
        // Throws ArgumentOutOfRangeException when index is outside equippables, as Equip(0) does
        // on an empty list.
        EquipHook item = equippables[index];
        int slotIndex = skeletonDataAsset.GetSkeletonData(true).FindSlotIndex(item.slot);
        Attachment costumeAttachment = GenerateAttachmentFromEquipAsset(item, slotIndex, item.templateSkin, item.templateAttachment);

        target.Equip(slotIndex, item.templateAttachment, costumeAttachment);

        // Apply the equipped attachment to the optimized skin.
        Done();
    }

    Attachment GenerateAttachmentFromEquipAsset(EquipHook asset, int slotIndex, string templateSkinName, string templateAttachmentName)
    {
        Attachment result;
        cachedAttachments.TryGetValue(asset, out result);
        // TryGetValue leaves result null on a miss, so this branch runs the first time a hook is
        // used.
        if (result == null)
        {
            // Clones the template attachment from the named skin and remaps it onto the hook's
            // sprite with sourceMaterial and applyPMA.
            result = skeletonDataAsset.GetSkeletonData(true).FindSkin(templateSkinName).GetAttachment(slotIndex, templateAttachmentName)
                .GetRemappedClone(asset.sprite, sourceMaterial, applyPMA, true, false);
            cachedAttachments.Add(asset, result);
        }
        return result;
    }

    public void Done()
    {
        target.OptimizeSkin();
    }

    void Update()
    {
        // Pressing F equips the first hook.
        if (Input.GetKeyDown(KeyCode.F))
        {
            Equip(0);
        }


    }
}
}
