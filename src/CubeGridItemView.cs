using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// One cell of the cube board or of a piece view. It keeps its colour; Hide/Show switch it off and on.
    /// </summary>
    public class CubeGridItemView : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer m_Renderer;

        // indexed by GridItemType
        [SerializeField]
        private Sprite[] m_Sprites;

        private GridItemType m_Type;

        public GridItemType Type { get { return m_Type; } }

        public void SetSprite(GridItemType type)
        {
            m_Type = type;
            if (m_Renderer != null && m_Sprites != null && (int)type < m_Sprites.Length)
                m_Renderer.sprite = m_Sprites[(int)type];
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
