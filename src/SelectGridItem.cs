using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Colour picker of the change-colour prop: shown over the tapped tile, one button a colour.
    /// </summary>
    public class SelectGridItem : MonoBehaviour
    {
        [SerializeField]
        private Button m_RedBtn;
        [SerializeField]
        private Button m_BlueBtn;
        [SerializeField]
        private Button m_YellowBtn;
        [SerializeField]
        private Button m_GreenBtn;
        [SerializeField]
        private Button m_PurpleBtn;

        private ClassicGridItem m_Item;

        private void Awake()
        {
            m_RedBtn.onClick.AddListener(() => OnSelect(GridItemType.Red));
            m_BlueBtn.onClick.AddListener(() => OnSelect(GridItemType.Blue));
            m_YellowBtn.onClick.AddListener(() => OnSelect(GridItemType.Yellow));
            m_GreenBtn.onClick.AddListener(() => OnSelect(GridItemType.Green));
            m_PurpleBtn.onClick.AddListener(() => OnSelect(GridItemType.Purple));
        }

        public void Show(ClassicGridItem item)
        {
            m_Item = item;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            m_Item = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Gives the tile the picked colour and ends the prop, so the next tap clears again.
        /// </summary>
        private void OnSelect(GridItemType type)
        {
            TMonoSingleton<AudioMgr>.S.PlaySoundShoot("default_Btn");
            if (m_Item != null)
            {
                var prefab = ClassicModeMgr.S.itemPrefabList[(int)type - 1];
                m_Item.ChangeType(type, prefab.GetComponent<SpriteRenderer>().sprite);
            }
            ClassicModeMgr.S.IsUsingClickToChangeProp = false;
            Hide();
        }
    }
}
