using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class GameInit : MonoBehaviour
    {
        /// <summary>
        /// Starts the game progress manager once, when this scene starts.
        /// </summary>
        void Start()
        {
            TMonoSingleton<CubeGameProgressMgr>.S.Init();
        }
    

        // Update is called once per frame
        void Update()
        {
        
        }
    }
}
