using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Holds the cube mode's loaded assets. The cell prefab loads at first use from Resources.
    /// </summary>
    public class CubeGameAssetLoaderMgr : TMonoSingleton<CubeGameAssetLoaderMgr>
    {
        private AssetLoader m_CubeItemLoader;

        /// <summary>
        /// Created at first read, which loads the prefab synchronously from Resources; later reads
        /// reuse the same loader.
        /// </summary>
        public AssetLoader cubeItemLoader
        {
            get
            {
                if (m_CubeItemLoader == null)
                {
                    m_CubeItemLoader = new AssetLoader("Cube/CubeGridItem");
                }
                return m_CubeItemLoader;
            }
        }

        public class AssetLoader
        {
            public LoadHandle m_LoadHandler;

            public AssetLoader(string path)
            {
                // Result is null when the path holds no GameObject asset.
                m_LoadHandler = new LoadHandle { Result = Resources.Load(path) as GameObject };
            }
        }

        public class LoadHandle
        {
            public GameObject Result;
        }
    }
}
