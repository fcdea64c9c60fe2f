using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// The skeleton that EquipSystem dresses. Equipped attachments go into its own skin (begun from the
	/// template skin); OptimizeSkin collects the default skin and the equips into one skin on the skeleton.
	/// </summary>
	public class EquipVisualComponent : MonoBehaviour
	{
		public SkeletonAnimation skeletonAnimation;
		[SpineSkin]
		public string templateSkinName;

		private Skin m_EquipsSkin;
		private Skin m_CollectedSkin;

		public void Equip(int slotIndex, string attachmentName, Attachment attachment)
		{
			EquipsSkin().SetAttachment(slotIndex, attachmentName, attachment);
			skeletonAnimation.Skeleton.SetSkin(m_EquipsSkin);
		}

		/// <summary>
		/// Equips win over the default skin's attachments of the same slot and name.
		/// </summary>
		public void OptimizeSkin()
		{
			var skeleton = skeletonAnimation.Skeleton;
			if (m_CollectedSkin == null)
			{
				m_CollectedSkin = new Skin("Collected skin");
			}
			m_CollectedSkin.Clear();
			if (skeleton.Data.DefaultSkin != null)
				m_CollectedSkin.AddAttachments(skeleton.Data.DefaultSkin);
			m_CollectedSkin.AddAttachments(EquipsSkin());
			skeleton.SetSkin(m_CollectedSkin);
		}

		private Skin EquipsSkin()
		{
			if (m_EquipsSkin == null)
			{
				m_EquipsSkin = new Skin("Equips");
				var template = skeletonAnimation.Skeleton.Data.FindSkin(templateSkinName);
				if (template != null)
					m_EquipsSkin.AddAttachments(template);
			}
			return m_EquipsSkin;
		}
	}
}
