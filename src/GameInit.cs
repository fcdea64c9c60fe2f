using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class GameInit : MonoBehaviour
    {
        /// <summary>
        /// Starts the game's managers and the game progress manager once, when this scene starts, then
        /// opens the home screen.
        /// </summary>
        void Start()
        {
            TSingleton<GameWorldMgr>.S.Init();
            TMonoSingleton<CubeGameProgressMgr>.S.Init();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MainGamePanel);
        }
    

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
