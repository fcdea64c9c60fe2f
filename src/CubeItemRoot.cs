/*
 * Scene-wide singleton that holds the Inspector-assigned CubeItemView array so other code can
 * reach the piece views.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class CubeItemRoot : Ixberex.TMonoSingleton<CubeItemRoot>
    {
        [SerializeField]
        private CubeItemView[] m_CubeItemViews;

        public CubeItemView[] CubeItemViews
        {
            get => m_CubeItemViews;
            set => m_CubeItemViews = value;
        }
    }
}
