/*
 * Drives the classic mode game HUD by reading score, level, prop counts and red pack power from
 * the classic mode save data and redrawing them when game events arrive. Event handlers are
 * registered in OnPanelOpen and removed in OnClose, so the panel reacts only between those two
 * calls. Board positions arrive in world space and are projected through Camera.main to screen,
 * then into this panel's rect through the UI camera; score popups, the selection popup and the
 * guide marker are placed this way. Prop buttons spend one saved prop per use, or open a tips
 * panel when none remain. The red pack button acts only while power is full and the daily limit
 * has not been reached.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Spine.Unity;
using System;
using System.Collections;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace SydaTia.Game
{
    public class ClassicModeGamePanel : AbstractPanel, IInputObserver
    {
        [SerializeField]
        private Text m_LevelText;

        [SerializeField]
        private Text m_ScoreText;

        [SerializeField]
        private Text m_TargetScoreText;

        [SerializeField]
        private Text m_LevelCompleteText;

        [SerializeField]
        private Image m_ScoreProgressBar;

        [SerializeField]
        private Button m_PauseBtn;

        [SerializeField]
        private Button m_ClaimBtn;

        [SerializeField]
        private GameObject m_ScoreItemPrefab;

        [SerializeField]
        private SkeletonGraphic m_Spine;

        [SerializeField]
        private GameObject m_ClickSpinePrefab;

        [SerializeField]
        private SelectGridItem m_SelectGridItem;

        [SerializeField]
        private Button m_RefreshItemBtn;

        [SerializeField]
        private Button m_ClickClearItemBtn;

        [SerializeField]
        private Button m_ClickChangeColorBtn;

        [SerializeField]
        private Text m_RefreshPropText;

        [SerializeField]
        private Text m_ClickClearPropText;

        [SerializeField]
        private Text m_ClickChangeText;

        [SerializeField]
        private Transform m_GuideObj;

        [SerializeField]
        private Button m_RedPackBtn;

        [SerializeField]
        private Image m_RedpackPowerProgress;

        [SerializeField]
        private CanvasGroup m_RedpackTips;

        [SerializeField]
        private SkeletonGraphic m_RedpackSpine;

        [SerializeField] 
        private CanvasGroup m_RedpackProgressTransform;

        [SerializeField]
        private Button m_InfoBtn;

        [SerializeField]
        private Image m_PortraitImageDefault;

        [SerializeField]
        private Text m_NameText;

        [SerializeField]
        private NetImageView m_PortraitImage;

        [SerializeField]
        private Text m_BonusValueText;

        [SerializeField]
        private CanvasGroup m_LevelFinishGroup;

        /// <summary>
        /// The panel's own rect, which is the space every converted local position is relative to.
        /// </summary>
        private RectTransform m_Rt;
        /// <summary>
        /// World position of the score text, captured once at init; each score popup moves toward
        /// it.
        /// </summary>
        private Vector3 m_ScoreTextPos;
        private Camera m_UICamera;
        /// <summary>
        /// Last computed ratio of saved power to the full amount, capped at 1.
        /// </summary>
        private float m_RedpackProgress;
        /// <summary>
        /// Tracks whether the full-state visuals are showing, so entering or leaving the full state
        /// runs its side effects once per transition instead of on every refresh.
        /// </summary>
        private bool m_PowerRedpackFull;
        /// <summary>
        /// Set when the level complete animation starts and cleared on restart or next level, so
        /// that animation plays at most once per level.
        /// </summary>
        private bool m_IsLevelCompleteSpineShowed;
        /// <summary>
        /// Handle of the running finish fade, kept so a new finish event can stop it before
        /// starting another.
        /// </summary>
        private Coroutine m_LevelFinishCoroutine;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_Rt = GetComponent<RectTransform>();
            m_ScoreTextPos = m_ScoreText.GetComponent<RectTransform>().position;
            // A UIRoot must exist in the scene; its camera is the one passed to every
            // screen-to-rect conversion here.
            m_UICamera = GameObject.FindObjectOfType<UIRoot>().uiCamera;

            // Pools are keyed by prefab name, and SpawnScoreItem allocates using the same name.
            GameObjectPoolMgr.S.AddPool(m_ScoreItemPrefab.name, m_ScoreItemPrefab, 30, 20);
            GameObjectPoolMgr.S.AddPool(m_ClickSpinePrefab.name, m_ClickSpinePrefab, 4, 4);

            // The shared spine stays hidden until an animation needs it; each play hides it again
            // from its completion callback.
            m_Spine.gameObject.SetActive(false);

            m_PauseBtn.onClick.AddListener(() =>
            {
                UIMgr.S.OpenPanel(UIID.Setting);
                AudioMgr.S.PlaySoundShoot("default_Btn");
            });
            m_ClaimBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                UIMgr.S.OpenPanel(UIID.Claim);
            });

            m_RefreshItemBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                // Each prop button follows the same pattern. If the saved count is above zero, it
                // uses the prop through ClassicModeMgr, subtracts one and redraws the counts.
                // Otherwise it opens OutOfPropTips, passing the matching ToolType as an int. The
                // count is read fresh from save data on every click.
                if (GameDataMgr.S.GetClassicModeData().refreshPropCount > 0)
                {
                    ClassicModeMgr.S.RefreshItem();
                    GameDataMgr.S.GetClassicModeData().AddRefreshPropCount(-1);
                    SetPropCount();
                }
                else
                {
                    UIMgr.S.OpenPanel(UIID.OutOfPropTips, (int)ToolType.Refresh);
                }
            });

            m_ClickClearItemBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                if (GameDataMgr.S.GetClassicModeData().clickClearPropCount > 0)
                {
                    ClassicModeMgr.S.ClickClear();
                    GameDataMgr.S.GetClassicModeData().AddClickClearPropCount(-1);
                    SetPropCount();
                }
                else
                {
                    UIMgr.S.OpenPanel(UIID.OutOfPropTips, (int)ToolType.ClickClear);
                }
            });

            m_ClickChangeColorBtn.onClick.AddListener(() =>
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                if (GameDataMgr.S.GetClassicModeData().clickToChangePropCount > 0)
                {
                    ClassicModeMgr.S.ClickToChange();
                    GameDataMgr.S.GetClassicModeData().AddClickToChangePropCount(-1);
                    SetPropCount();
                }
                else
                {
                    UIMgr.S.OpenPanel(UIID.OutOfPropTips, (int)ToolType.ClickToChange);
                }
            });

            m_RedPackBtn.onClick.AddListener(() =>
            {
                // Both conditions must hold, because full power does nothing once the daily count
                // reaches BonusMgr's daily max. On success the click is counted and the saved
                // power is reset; the bar and icon change only when RefreshRedpackPowerImg runs
                // again.
                if (m_PowerRedpackFull && GameDataMgr.S.GetPlayerInfoData().dailyPowerRedpackCount < BonusMgr.S.GetRedpackPowerDailyMax())
                {
                    UIMgr.S.OpenPanel(UIID.GetRedPackPanel, RedpackType.powerRedPack);
                    GameDataMgr.S.GetPlayerInfoData().AddPowerRedpackClickCount();
                    GameDataMgr.S.GetClassicModeData().ResetRedpackPower();
                }
            });

            m_InfoBtn.onClick.AddListener(()=> 
            {
                AudioMgr.S.PlaySoundShoot("default_Btn");
                UIMgr.S.OpenPanel(CreditUI.MyInfoPanel);
            });
        }

        /// <summary>
        /// Each Register here pairs with an UnRegister below that uses the same id and handler.
        /// Keep the two lists in step so no handler stays registered after close.
        /// </summary>
        private void RegisterEvent()
        {
            TSingleton<EventSystem>.S.Register(EventID.OnAddScore, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnSpawnScoreItem, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnShowCheerSpine, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnClassicModeGameRestart, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnClassicModeNextLevel, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnClassicModeLevelFinish, HandleEvent);
            // Credit events go to their own handlers rather than HandleEvent, whose switch treats
            // ids as EventID values.
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditPtUpdate, UpdatePt);
            TSingleton<EventSystem>.S.Register(EventID.OnChangePropItemTapped, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnClassicModeRefreshPropCount, HandleEvent);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserInfoFetched, OnUserInfoUpdate);
            TSingleton<EventSystem>.S.Register(EventID.OnStartClassicModeClearGuide, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnStartClassicModeGameRedpackGuide, HandleEvent);
            TSingleton<EventSystem>.S.Register(EventID.OnAddRedPackPower, HandleEvent);
        }

        private void UnregisterEvent()
        {
            TSingleton<EventSystem>.S.UnRegister(EventID.OnAddScore, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnSpawnScoreItem, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnShowCheerSpine, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnClassicModeGameRestart, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnClassicModeNextLevel, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnClassicModeLevelFinish, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnCreditPtUpdate, UpdatePt);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnChangePropItemTapped, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnClassicModeRefreshPropCount, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnCreditUserInfoFetched, OnUserInfoUpdate);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnStartClassicModeClearGuide, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnStartClassicModeGameRedpackGuide, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister(EventID.OnAddRedPackPower, HandleEvent);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Registering and then drawing from save data means the HUD starts from stored values,
            // and later changes arrive as events.
            RegisterEvent();
            SetUI();
            SetBonusValueText();
            // If saved power is already full while m_PowerRedpackFull is false, this call enters
            // the full state at once, counting a full event and sending the analytics event.
            RefreshRedpackPowerImg();
            m_SelectGridItem.Hide();

            MusicMgr.S.PlayBgMusic("classic_mode_bgm");
            //get userinfo
            OnUserInfoUpdate(0);
        }

        private void SetUI()
        {
            SetPropCount();

            int score = GameDataMgr.S.GetClassicModeData().score;
            int level = GameDataMgr.S.GetClassicModeData().level;
            // The current level needs a row in TDClassicModeLevelTable. For example, a score of
            // 450 against a target of 1000 fills the bar to 0.45, and 1200 fills it completely.
            int targetScore = TDClassicModeLevelTable.GetData(level).score;
            // The bar and the complete text show the saved score, as OnAddScore does.
            m_LevelCompleteText.gameObject.SetActive(score >= targetScore);
            m_ScoreText.text = score.ToString();
            m_ScoreProgressBar.fillAmount = (float)score / (float)targetScore;
            m_LevelText.text = level.ToString();
            m_TargetScoreText.text = targetScore.ToString();
        }

        private void SetPropCount()
        {
            m_RefreshPropText.text = GameDataMgr.S.GetClassicModeData().refreshPropCount.ToString();
            m_ClickClearPropText.text = GameDataMgr.S.GetClassicModeData().clickClearPropCount.ToString();
            m_ClickChangeText.text = GameDataMgr.S.GetClassicModeData().clickToChangePropCount.ToString();
        }

        protected override void OnClose()
        {
            base.OnClose();
            UnregisterEvent();
            TSingleton<InputMgr>.S.RemoveTouchObserver(this);
        }

        private IEnumerator ShowLevelFinishImg()
        {
            // Each run restarts from fully opaque at y 240, so a retriggered fade begins fresh.
            m_LevelFinishGroup.alpha = 1f;
            m_LevelFinishGroup.rectTransform().anchoredPosition = new Vector2(0, 240);

            // After a two second hold, the loop fades for about one second. Alpha falls 0.5 per
            // second and the group rises 80 units per second, so it ends near alpha 0.5 at about y
            // 320 before alpha is set to zero.
            float timer = 1f;

            yield return new WaitForSeconds(2f);

            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
                // The timer drops before the yield, while the fade and move use the following
                // frame's deltaTime.
                m_LevelFinishGroup.alpha -= Time.deltaTime * 0.5f;
                m_LevelFinishGroup.rectTransform().anchoredPosition += 80 * Vector2.up * Time.deltaTime;
            }

            m_LevelFinishGroup.alpha = 0f;
        }

        private void HandleEvent(int id, params object[] param)
        {
            switch ((EventID)id)
            {
                case EventID.OnAddScore:
                    m_ScoreText.text = GameDataMgr.S.GetClassicModeData().score.ToString();
                    int targetScore = TDClassicModeLevelTable.GetData(GameDataMgr.S.GetClassicModeData().level).score;
                    m_ScoreProgressBar.fillAmount = ((float)GameDataMgr.S.GetClassicModeData().score / (float)targetScore);
                    // Reaching or passing the target only reveals the complete text and plays the
                    // spine. The level number changes on screen only when OnClassicModeNextLevel
                    // triggers SetUI.
                    if (GameDataMgr.S.GetClassicModeData().score >= targetScore)
                    {
                        if (!m_LevelCompleteText.gameObject.activeSelf)
                        {
                            m_LevelCompleteText.gameObject.SetActive(true);
                        }

                        ShowLevelCompleteSpine();
                    }
                    break;
                case EventID.OnSpawnScoreItem:
                    // The payload order is fixed, with param[0] a world position and param[1] the
                    // score; other types fail when unboxed.
                    Vector3 pos = (Vector3)param[0];
                    int score = (int)param[1];
                    StartCoroutine(SpawnScoreItem(pos, score));
                    break;
                case EventID.OnShowCheerSpine:
                    // ShowCheerSpine ignores counts below five.
                    int clearCount = (int)param[0];
                    ShowCheerSpine(clearCount);
                    break;
                case EventID.OnClassicModeGameRestart:
                // Both events clear the once-per-level flag and redraw everything from saved data.
                case EventID.OnClassicModeNextLevel:
                    m_IsLevelCompleteSpineShowed = false;
                    SetUI();
                    break;
                case EventID.OnClassicModeLevelFinish:

                    // Stopping the previous run keeps two coroutines from changing alpha and
                    // position at the same time.
                    if (m_LevelFinishCoroutine != null)
                    {
                        StopCoroutine(m_LevelFinishCoroutine);
                    }
                    m_LevelFinishCoroutine = StartCoroutine(ShowLevelFinishImg());
                    break;
                case EventID.OnChangePropItemTapped:
                    // param[0] is the tapped world position and param[1] is the tapped grid item.
                    Vector3 worldPos = (Vector3)param[0];
                    ClassicGridItem item = (ClassicGridItem)param[1];
                    ShowSelectGridItem(worldPos, item);
                    break;
                case EventID.OnClassicModeRefreshPropCount:
                    SetPropCount();
                    break;
                case EventID.OnStartClassicModeGameRedpackGuide:
                    // Both guide cases move the marker only when a world position comes with the
                    // event. If there is none, or the conversion fails, the marker stays where it
                    // was.
                    if (param.Length > 0)
                    {
                        Vector3 screenPos = Camera.main.WorldToScreenPoint((Vector3)param[0]);

                        Vector2 localPos;
                        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rt, screenPos, m_UICamera, out localPos))
                        {
                            m_GuideObj.rectTransform().anchoredPosition = localPos;
                        }
                    }
                    break;
                case EventID.OnStartClassicModeClearGuide:
                    if (param.Length > 0)
                    {
                        Vector3 screenPos = Camera.main.WorldToScreenPoint((Vector3)param[0]);

                        Vector2 localPos;
                        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rt, screenPos, m_UICamera, out localPos))
                        {
                            m_GuideObj.rectTransform().anchoredPosition = localPos;
                        }
                    }
                    break;
                case EventID.OnAddRedPackPower:
                    RefreshRedpackPowerImg();
                    break;
                // These ids are not registered in RegisterEvent; they are listed only to fall
                // through with no effect.
                case EventID.OnAddCubeModeScore:
                case EventID.OnShowToolTips:
                case EventID.OnHammerToolCountChange:
                case EventID.OnChangeToolCountChange:
                case EventID.OnAddLevel:
                case EventID.OnDayRefresh:
                case EventID.OnBonusItemClicked:
                case EventID.OnTimeRefresh:
                    break;
            }
        }

        private void OnUserInfoUpdate(int key, params object[] args)
        {
            // An empty headImgurl makes the default portrait image visible.
            m_PortraitImage.imageUrl = DataClassHandler<CreditLocalData>.data.headImgurl;
            m_PortraitImageDefault.gameObject.SetActive(string.IsNullOrEmpty(m_PortraitImage.imageUrl));
            // The WeChat-style nickname is preferred when non-empty; otherwise the plain nickname
            // is used. Format with {0} turns a null value into an empty string.
            string name = string.Format("{0}", string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wxnickname) ? DataClassHandler<CreditLocalData>.data.nickname : DataClassHandler<CreditLocalData>.data.wxnickname);
            Debug.Log("name ==" + name);
            // Replaces one fixed word in the name with another before it is displayed.
            m_NameText.text = name.Replace("游客", "用户");
        }

        private void RefreshRedpackPowerImg()
        {
            // For example, power 30 out of 100 gives 0.3, and 130 out of 100 gives 1.3, which the
            // next line caps to 1.
            m_RedpackProgress = (float)GameDataMgr.S.GetClassicModeData().redpackPower / (float)TSingleton<BonusMgr>.S.GetRedpackPowerCount();
            m_RedpackProgress = Mathf.Min(1f, m_RedpackProgress);
            m_RedpackPowerProgress.fillAmount = m_RedpackProgress;

            // The side effects run only on a change of state, tracked by m_PowerRedpackFull, so
            // repeated refreshes while full count the full event once.
            if (m_RedpackProgress>=1f)
            {
                if (!m_PowerRedpackFull)
                {
                    Log.i("power full");
                    m_PowerRedpackFull = true;

                    //anim

                    m_RedpackSpine.AnimationState.SetAnimation(0, "2", true);

                    m_RedpackProgressTransform.alpha = 0f;

                    m_RedpackTips.alpha = 1f;
                    // Counted once per transition into the full state.
                    GameDataMgr.S.GetPlayerInfoData().AddPowerRedpackFullCount();

                    DataAnalysisMgr.S.CustomEvent("EnergyRedpackFull");
                }
            }
            else
            {
                if (m_PowerRedpackFull)
                {
                    m_PowerRedpackFull = false;
                    m_RedpackSpine.AnimationState.SetAnimation(0, "1", true);

                    m_RedpackProgressTransform.alpha = 1f;
                    m_RedpackTips.alpha = 0f;
                }
            }
        }

        /// <summary>
        /// Places the selection popup above the tapped cell and shows it for that item.
        /// </summary>
        private void ShowSelectGridItem(Vector3 worldPos, ClassicGridItem item)
        {
            //set position
            Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);

            var rect = m_SelectGridItem.GetComponent<RectTransform>();
            // Reparenting before the conversion puts anchoredPosition in m_Rt's space.
            rect.SetParent(m_Rt);

            Vector2 localPos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rt, screenPos, m_UICamera, out localPos))
            {
                // For example, a local point of (210, -40) becomes (157, 60). If the conversion
                // fails, the popup keeps its previous position but is still shown.
                localPos.x = Mathf.Clamp(localPos.x, -157f, 157f);
                localPos.y += 100f;
                rect.anchoredPosition = localPos;
            }
            m_SelectGridItem.Show(item);
        }

        /// <summary>
        /// Runs as a timeline: wait 0.5 s, project pos with the camera as it is then, place a
        /// pooled popup with the score, wait another 0.5 s, then send it toward the score text.
        /// </summary>
        private IEnumerator SpawnScoreItem(Vector3 pos, int score)
        {

            yield return new WaitForSeconds(0.5f);

            Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);

            GameObject go = GameObjectPoolMgr.S.Allocate(m_ScoreItemPrefab.name);

            RectTransform rt = go.GetComponent<RectTransform>();
            // Pooled objects are moved under the panel before positioning so the local point
            // applies.
            rt.SetParent(m_Rt);

            Vector2 localPos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Rt, screenPos, m_UICamera, out localPos))
            {
                rt.anchoredPosition = localPos;
            }

            var si = go.GetComponent<ScoreItem>();
            si.SetScoreValue(score);

            yield return new WaitForSeconds(0.5f);

            si.Move(m_ScoreTextPos);
        }

        private void ShowCheerSpine(int count)
        {
            // Five clears play "cool", six play "excellent", seven play "fantyastic", and eight or
            // more play "good". For example, nine clears play "good".
            if (count < 5)
            {
                return;
            }

            // The lambda captures count, and playback starts 0.6 s later.
            this.CallWithDelay(() =>
            {
                m_Spine.gameObject.SetActive(true);

                string spineAnimName = string.Empty;

                if (count == 5)
                {
                    spineAnimName = "cool";
                }
                else if (count == 6)
                {
                    spineAnimName = "excellent";
                }
                else if (count == 7)
                {
                    spineAnimName = "fantyastic";
                }
                else if (count >= 8)
                {
                    spineAnimName = "good";
                }

                SpineHelper.PlayUIAnim(m_Spine, spineAnimName, false, () =>
                {
                    m_Spine.gameObject.SetActive(false);
                });
            }, 0.6f);
        }

        private void ShowLevelCompleteSpine()
        {
            // This guard means further OnAddScore events past the target do not replay the
            // animation within the same level.
            if (m_IsLevelCompleteSpineShowed)
            {
                return;
            }

            m_IsLevelCompleteSpineShowed = true;

            // Uses the same m_Spine as ShowCheerSpine with the same 0.6 s delay and
            // hide-on-complete callback.
            this.CallWithDelay(()=> 
            {
                m_Spine.gameObject.SetActive(true);

                SpineHelper.PlayUIAnim(m_Spine, "great", false, () =>
                {
                    m_Spine.gameObject.SetActive(false);
                });
            }, 0.6f);
        }

        private void UpdatePt(int key, params object[] args)
        {
            SetBonusValueText();
        }

        private void SetBonusValueText()
        {
            string strPt = DataClassHandler<CreditLocalData>.data.strPt;
            // Same hundredths reading as the credit point text, so "250" shows as ￥2.5; strPt must
            // parse as a float.
            m_BonusValueText.text = "￥" + ((float.Parse(strPt) / 100f)).ToString();
        }

        public bool IsSelectGridClosed()
        {
            // True while the selection popup's own object is inactive, regardless of its parents.
            return !m_SelectGridItem.gameObject.activeSelf;
        }

        public void SetGuideObjPos(Vector3 worldPos)
        {
            // The helper converts the world point for the panel rect using the UI camera in one
            // call.
            var pos = PositionHelper.ConverWorldPosToUIAnchorPos(m_UICamera, m_Rt, worldPos);
            m_GuideObj.GetComponent<RectTransform>().anchoredPosition = pos;
        }

        /// <summary>
        /// These handlers satisfy IInputObserver and take no action on gestures. The observer is
        /// removed from InputMgr in OnClose.
        /// </summary>
        public void On_TouchStart(Gesture gesture)
        {
        }

        public void On_TouchDown(Gesture gesture)
        {
        }

        public void On_TouchUp(Gesture gesture)
        {
        }

        public void On_Swipe(Gesture gesture)
        {
        }

        public void On_Drag(Gesture gesture, bool isTouchStartFromUI)
        {
        }

        public void On_LongTap(Gesture gesture)
        {
        }
    }
}
