/*
 * Runs the classic mode session as a singleton MonoBehaviour. It registers itself as the play
 * mode, builds a 10 by 10 ClassicModeGrid and feeds that plain object touches and frame updates.
 * It also lends the grid its MonoBehaviour for coroutines and delayed calls, holds the two prop
 * flags the grid reads on each tap, and forwards bonus-click events. StartPlay and EndPlay add and
 * remove the touch observer and the event handler as a pair.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using HedgehogTeam.EasyTouch;

namespace SydaTia.Game
{
    public class ClassicModeMgr : TMonoSingleton<ClassicModeMgr>, IPlayModeMgr, IMgr, IInputObserver
    {
        #region Private Fields
        private IMatchChecker m_MatchChecker;
        private ClassicModeGrid m_Grid;
        private bool m_IsCommitBonusMissionToServer = false;
        private int m_Width = 10;
        private int m_Height = 10;
        private bool m_IsLevelComplete = false;

        private MonoBehaviour m_Mono;

        private  bool m_IsUsingClickClearProp = false;

        private  bool m_IsUsingClickToChangeProp = false;
        #endregion

        public bool IsUsingClickClearProp
        {
            get { return m_IsUsingClickClearProp; }
            set { m_IsUsingClickClearProp = value; }
        }

        public bool IsUsingClickToChangeProp
        {
            get { return m_IsUsingClickToChangeProp;}
            set { m_IsUsingClickToChangeProp = value; }
        }

        public ClassicModeGrid Grid
        {
            get { return m_Grid; }
            set { m_Grid = value; }
        }

        public bool IsCommitLevelCompleteBonusMissionToServer
        {
            get { return m_IsCommitBonusMissionToServer; }
            set { m_IsCommitBonusMissionToServer = value; }
        }

        public bool IsLevelComplete
        {
            get { return m_IsLevelComplete; }
            set { m_IsLevelComplete = value; }
        }

        public List<GameObject> itemPrefabList = new List<GameObject>();

        void Awake()
        {
            GameWorldMgr.S.SetPlayMode(this);
        }

        /// <summary>
        /// Creates the grid with the stored match checker and starts play at once.
        /// </summary>
        public void Init()
        {
            m_Grid = new ClassicModeGrid(m_Width, m_Height, m_MatchChecker);
            StartPlay();   
        }

        /// <summary>
        /// Drives the grid's idle-tip timer each frame.
        /// </summary>
        public void Update()
        {
            if (m_Grid != null)
            { 
                m_Grid.Update();
            }
        }

        /// <summary>
        /// A new game spawns the board right away. A saved game opens the commit data panel instead
        /// and spawns no tiles here.
        /// </summary>
        public void StartPlay()
        {
            m_IsLevelComplete = false;

            InputMgr.S.AddTouchObserver(this);
            UIMgr.S.OpenPanel(UIID.ClassicModeGamePanel);

            if (GameDataMgr.S.GetClassicModeData().isNewGame)
            {
                m_Grid.Start();
            }
            else
            {
                UIMgr.S.OpenPanel(UIID.CommitDataPanel);
            }

            EventSystem.S.Register(EventID.OnBonusItemClicked, HandleEvent);
        }

        public void EndPlay()
        {
            InputMgr.S.RemoveTouchObserver(this);
            UIMgr.S.ClosePanelAsUIID(UIID.ClassicModeGamePanel);
            EventSystem.S.UnRegister(EventID.OnBonusItemClicked, HandleEvent);
        }

        public void OnLevelFinished()
        {
            Log.i("Level finished");
            m_IsLevelComplete = true;
            EventSystem.S.Send(EventID.OnClassicModeLevelFinish);
        }

        /// <summary>
        /// Resets saved mode data before resetting the grid, so the new board starts from cleared
        /// data.
        /// </summary>
        public void Restart()
        {
            m_IsLevelComplete = false;
            GameDataMgr.S.GetClassicModeData().Reset();
            m_Grid.Reset();
            EventSystem.S.Send(EventID.OnClassicModeGameRestart);
        }

        /// <summary>
        /// Respawns the board without touching saved data.
        /// </summary>
        public void Resume()
        {
            m_Grid.Reset();
        }
        
        /// <summary>
        /// Returns this component, on which the grid runs its coroutines and delayed calls.
        /// </summary>
        public MonoBehaviour Mono() 
        {
            if(m_Mono == null) 
            {
                m_Mono = this;
            }
            return m_Mono;
        }
        public void AddScore(int delta)
        {
            GameDataMgr.S.GetClassicModeData().AddScore(delta);
            EventSystem.S.Send(EventID.OnAddScore);
        }

        public void StartNextLevel()
        {
            m_IsLevelComplete = false;
            m_IsCommitBonusMissionToServer = false;
            m_Grid.Reset();
            EventSystem.S.Send(EventID.OnClassicModeNextLevel);
        }

        public void RefreshItem()
        {
            m_Grid.Refresh();
        }

        /// <summary>
        /// Arms the clear prop. The grid's next tap clears even a single tile and then disarms it.
        /// </summary>
        public void ClickClear()
        {
            m_IsUsingClickClearProp = true;
        }

        /// <summary>
        /// Arms the change prop. Taps are then forwarded as OnChangePropItemTapped, and the grid
        /// does not disarm it.
        /// </summary>
        public void ClickToChange()
        {
            m_IsUsingClickToChangeProp = true;
        }
        #region INPUT_HANDLE

        public void On_TouchStart(Gesture gesture)
        {
            // Touches over UI are dropped, so panel buttons don't also tap tiles.
            if (gesture.isOverGui || gesture.IsOverUIElement())
            {
                // do nothing.
                return;
            }

            // startPosition is a screen point; OnTapped converts it to world space.
            m_Grid.OnTapped(gesture.startPosition);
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
        #endregion

        /// <summary>
        /// param[0] must be the clicked tile's Transform, since the grid matches it against each
        /// tile's transform.
        /// </summary>
        private void HandleEvent(int key, params object[] param)
        {
            switch(key)
            {
                case (int)EventID.OnBonusItemClicked:
                    if (param.Length > 0)
                    {
                        m_Grid.OnBonusItemClicked((Transform)param[0]);
                    }
                    break;
            }
        }

    }

}
