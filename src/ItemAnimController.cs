/*
 * Plays a grid item's animation in bursts by switching the Animator bool StartAnim. After a start
 * delay that depends on the colour of the parent ClassicGridItem, Update alternates between two
 * phases. The playing phase lasts at least m_MaxPlayTime seconds and ends only once the current
 * clip finishes. The pause then lasts m_MaxInterval seconds before play starts again.
 */
using System;
using UnityEngine;

namespace SydaTia.Game
{
    public class ItemAnimController : MonoBehaviour
    {
        // 单次动作播放最大时间，超过此时间后播放到动作结束点即停止
        private float m_MaxPlayTime = 3;

        // 播放待机动作的时间间隔
        private float m_MaxInterval = 6;

        // 参数名字符串
        private string m_StartAnim = "StartAnim";

        private float m_StartDelayMax = 2;

        private Animator m_Anim;

        private float m_PlayTime;
        private float m_IntervalTime;

        private bool m_IsInIdle;

        private bool m_IsInit;

        private float m_StartDelay;

        private ClassicGridItem m_GridItem;

        private void OnEnable()
        {
            m_IsInit = true;
            // The parent grid item is looked up once and cached; OnEnable reads its itemType, so
            // one must exist among the parents.
            if (m_GridItem == null)
            {
                m_GridItem = GetComponentInParent<ClassicGridItem>();
            }

            // The Animator must be fetched before StartAnim, which writes to it.
            m_Anim = GetComponent<Animator>();

            // The integer overloads of Random.Range exclude the upper bound, so m_MaxPlayTime
            // becomes 2 and m_MaxInterval a whole number from 6 to 11.
            m_MaxPlayTime = UnityEngine.Random.Range(2, 3);
            m_MaxInterval = UnityEngine.Random.Range(6, 12);
            StartAnim(false);
            m_StartDelay = 0;
            // Colours stagger the first start from 0.1 s for Blue to 4 s for Purple; other types
            // keep the previous delay, which is 2 s on the first enable.
            if (m_GridItem.itemType == GridItemType.Blue)
            {
                m_StartDelayMax = 0.1f;
            }
            else if (m_GridItem.itemType == GridItemType.Red)
            {
                m_StartDelayMax = 1f;
            }
            else if (m_GridItem.itemType == GridItemType.Yellow)
            {
                m_StartDelayMax = 2f;
            }
            else if (m_GridItem.itemType == GridItemType.Green)
            {
                m_StartDelayMax = 3f;
            }
            else if (m_GridItem.itemType == GridItemType.Purple)
            {
                m_StartDelayMax = 4f;
            }
        }

        private void OnDisable()
        {
            StartAnim(false);
        }

        private void Update()
        {
            if (!m_IsInit)
            {
                return;
            }

            // Waits out the start delay; for Red, play starts on the first frame where the
            // accumulated time passes 1 s.
            if (m_StartDelay < m_StartDelayMax)
            {
                m_StartDelay += UnityEngine.Time.deltaTime;
                if (m_StartDelay > m_StartDelayMax)
                {
                    StartAnim(true);
                }

                return;
            }
            if (m_IsInIdle)
            {
                m_PlayTime += UnityEngine.Time.deltaTime;
                if (m_PlayTime > m_MaxPlayTime)
                {
                    // A normalizedTime of 1 or more means the current state has played through at
                    // least once, so play stops at an end point rather than mid-clip.
                    if (m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    {
                        m_PlayTime = 0;
                        StartAnim(false);
                    }
                }
            }
            else
            {
                m_IntervalTime += UnityEngine.Time.deltaTime;
                if (m_IntervalTime > m_MaxInterval)
                {
                    m_IntervalTime = 0f;
                    StartAnim(true);
                }
            }
        }

        /// <summary>
        /// m_IsInIdle mirrors the Animator parameter, which is true while the animation plays.
        /// </summary>
        private void StartAnim(bool start)
        {
            m_IsInIdle = start;
            m_Anim.SetBool(m_StartAnim, m_IsInIdle);
        }
    }
}
