// Stand-in for the Spine runtimes (spine-csharp `Spine`, spine-unity `Spine.Unity` and its AttachmentTools):
// placeholder skeleton data that the host fills (slots, skins, attachments carrying a sprite), skins set on a
// skeleton, and an AnimationState whose entries complete after a fixed clip time on the engine's clock.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Attachment
    {
        public string Name { get; set; }
        public Sprite Sprite { get; set; }
        public Attachment(string name) { Name = name; }
        public virtual Attachment Copy() => new Attachment(Name) { Sprite = Sprite };
        public override string ToString() => Name;
    }

    public class Skin
    {
        readonly Dictionary<(int, string), Attachment> m_Attachments = new Dictionary<(int, string), Attachment>();

        public string Name { get; private set; }
        public Skin(string name) { Name = name; }

        public void SetAttachment(int slotIndex, string name, Attachment attachment) => m_Attachments[(slotIndex, name)] = attachment;
        public Attachment GetAttachment(int slotIndex, string name) => m_Attachments.TryGetValue((slotIndex, name), out var a) ? a : null;
        public void CopySkin(Skin skin) { foreach (var e in skin.m_Attachments) m_Attachments[e.Key] = e.Value; }
        public void Clear() => m_Attachments.Clear();
    }

    public class SlotData
    {
        public int Index { get; private set; }
        public string Name { get; private set; }
        public string AttachmentName { get; set; }
        public SlotData(int index, string name) { Index = index; Name = name; }
    }

    public class SkeletonData
    {
        public string Name { get; set; }
        public List<SlotData> Slots { get; } = new List<SlotData>();
        public List<Skin> Skins { get; } = new List<Skin>();
        public Skin DefaultSkin { get; set; }

        // Host helper: adds a slot at the next index, with its setup-pose attachment name.
        public SlotData AddSlot(string name, string attachmentName = null)
        {
            var s = new SlotData(Slots.Count, name) { AttachmentName = attachmentName };
            Slots.Add(s);
            return s;
        }
        public int FindSlotIndex(string slotName) => Slots.FindIndex(s => s.Name == slotName);
        public Skin FindSkin(string skinName) => DefaultSkin != null && DefaultSkin.Name == skinName ? DefaultSkin : Skins.Find(s => s.Name == skinName);
    }

    public class Slot
    {
        public SlotData Data { get; private set; }
        public Attachment Attachment { get; set; }
        public Slot(SlotData data) { Data = data; }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; private set; }
        public Skin Skin { get; private set; }
        public List<Slot> Slots { get; } = new List<Slot>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (var s in data.Slots) Slots.Add(new Slot(s));
            SetSlotsToSetupPose();
        }

        public void SetSkin(Skin newSkin)
        {
            Skin = newSkin;
            // Every slot is reset to its setup-pose attachment here. Spine's SetSkin instead swaps
            // in the new skin's attachment only where the old skin's attachment was showing, and
            // uses setup-pose names only when there was no old skin, leaving a reset to an
            // explicit SetSlotsToSetupPose call.
            SetSlotsToSetupPose();
        }
        // Each slot shows its setup attachment name, looked up in the skin and then the default skin.
        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < Slots.Count; i++)
                Slots[i].Attachment = Slots[i].Data.AttachmentName == null ? null : GetAttachment(i, Slots[i].Data.AttachmentName);
        }
        public Slot FindSlot(string slotName) { int i = Data.FindSlotIndex(slotName); return i < 0 ? null : Slots[i]; }
        public Attachment GetAttachment(int slotIndex, string attachmentName) =>
            Skin?.GetAttachment(slotIndex, attachmentName) ?? Data.DefaultSkin?.GetAttachment(slotIndex, attachmentName);
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        // Every animation's clip lasts this long on the clock.
        public static float ClipTime = 0.5f;

        public int TrackIndex { get; internal set; }
        public string AnimationName { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        internal int m_Completions;

        public event TrackEntryDelegate Complete;
        internal void RaiseComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        internal static readonly List<AnimationState> s_States = new List<AnimationState>();
        readonly Behaviour m_Owner;
        readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;

        internal AnimationState(Behaviour owner)
        {
            m_Owner = owner;
            s_States.Add(this);
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
            // Any animation name is accepted here and completes after ClipTime. Spine's
            // SetAnimation looks the name up in the skeleton data and throws an ArgumentException
            // when no such animation exists.
            return m_Tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
        }

        // A looping entry completes at the end of each clip, a single one once.
        void Update(float dt)
        {
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                var e = m_Tracks[i];
                if (e == null) continue;
                e.TrackTime += dt;
                while (i < m_Tracks.Count && m_Tracks[i] == e && (e.Loop || e.m_Completions == 0)
                       && e.TrackTime + 1e-5f >= TrackEntry.ClipTime * (e.m_Completions + 1))
                {
                    e.m_Completions++;
                    try { e.RaiseComplete(); Complete?.Invoke(e); }
                    catch (System.Exception ex) { Debug.LogException(ex); }
                }
            }
        }

        // Each frame: states of live, enabled owners run on the scaled clock.
        internal static void UpdateAll(float dt)
        {
            s_States.RemoveAll(s => s.m_Owner == null);
            foreach (var s in s_States.ToArray())
                if (s.m_Owner.enabled && EngineHost.IsLive(s.m_Owner.gameObject)) s.Update(dt);
        }
    }
}

namespace Spine.Unity
{
    public interface IHasSkeletonDataAsset { SkeletonDataAsset SkeletonDataAsset { get; } }

    public class SkeletonDataAsset : ScriptableObject
    {
        // Placeholder data that the host fills.
        public SkeletonData skeletonData;
        /// <summary>
        /// An asset with no data is given a new empty SkeletonData here. The spine-unity asset
        /// reads its skeleton from the exported file and gives null when that fails.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet) => skeletonData ?? (skeletonData = new SkeletonData());
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineAttributeBase : System.Attribute { }

    public class SpineSlot : SpineAttributeBase { }
    public class SpineSkin : SpineAttributeBase { }
    public class SpineAttachment : SpineAttributeBase { public SpineAttachment(string slotField = "", string skinField = "") { } }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton m_Skeleton;
        AnimationState m_State;

        public Skeleton Skeleton => m_Skeleton ?? (m_Skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : new SkeletonData()));
        public AnimationState AnimationState => m_State ?? (m_State = new AnimationState(this));
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        AnimationState m_State;

        public AnimationState AnimationState => m_State ?? (m_State = new AnimationState(this));
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        // The clone carries the new sprite; materials and texture regions are not modelled.
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial, bool premultiplyAlpha = true,
            bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false)
        {
            var clone = o.Copy();
            clone.Sprite = sprite;
            return clone;
        }
    }

    public static class SkinUtilities
    {
        public static void AddAttachments(this Skin destination, Skin source) => destination.CopySkin(source);
    }
}
