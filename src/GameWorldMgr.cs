using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Starts the managers and switches between home and the two play modes.
    /// </summary>
    public class GameWorldMgr : TSingleton<GameWorldMgr>
    {
        private GamePlayMode m_CurrentMode = GamePlayMode.ClassicMode;

        public GamePlayMode CurrentMode
        {
            get { return m_CurrentMode; }
        }

        /// <summary>
        /// The start that GameInit runs before the cube mode's Init.
        /// </summary>
        public void Init()
        {
            TSingleton<GameDataMgr>.S.Init();
            TSingleton<DailyRefreshMgr>.S.Init();
            TSingleton<CreditServerMgr>.S.Init();
            TSingleton<BonusMgr>.S.Init();
            TSingleton<MainTaskMgr>.S.Init();
        }

        public void SetPlayMode(IPlayModeMgr mode)
        {
            m_CurrentMode = mode is ClassicModeMgr ? GamePlayMode.ClassicMode : GamePlayMode.CubeMode;
        }

        public void PlayClassicMode()
        {
            var mgr = TMonoSingleton<ClassicModeMgr>.S;
            SetPlayMode(mgr);
            // Init builds the grid once; later plays only start it again.
            if (mgr.Grid == null)
            {
                mgr.Init();
            }
            else
            {
                mgr.StartPlay();
            }
        }

        public void PlayCubeMode()
        {
            m_CurrentMode = GamePlayMode.CubeMode;
            TMonoSingleton<CubeGameProgressMgr>.S.StartPlay();
        }

        public void OnEnterHome()
        {
            if (m_CurrentMode == GamePlayMode.ClassicMode)
            {
                TMonoSingleton<ClassicModeMgr>.S.EndPlay();
            }
            else
            {
                TMonoSingleton<CubeGameProgressMgr>.S.EndPlay();
            }

            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MainGamePanel);
        }
    }
}
