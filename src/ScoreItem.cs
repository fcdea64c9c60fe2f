using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// The points of one cleared tile; it flies to the score label and goes back to its pool.
    /// </summary>
    public class ScoreItem : MonoBehaviour
    {
        [SerializeField]
        private Text m_ValueText;

        private float m_MoveDuration = 0.5f;

        public void SetScoreValue(int score)
        {
            m_ValueText.text = score.ToString();
        }

        public void Move(Vector3 target)
        {
            transform.DOMove(target, m_MoveDuration).OnComplete(() => GameObjectPoolMgr.S.Recycle(gameObject));
        }
    }
}
