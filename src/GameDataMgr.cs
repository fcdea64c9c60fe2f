using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Loads the saved data from the save folder; data met for the first time gets its defaults.
    /// </summary>
    public class GameDataMgr : TSingleton<GameDataMgr>
    {
        public void Init()
        {
            // data is read before isNew, so the file is looked up first.
            var playerInfo = GetPlayerInfoData();
            if (DataClassHandler<PlayerInfoData>.isNew) playerInfo.SetDefaultValue();
            playerInfo.Init();

            var classic = GetClassicModeData();
            if (DataClassHandler<ClassicModeData>.isNew) classic.SetDefaultValue();
            classic.Init();

            // CubeModeData has no Init of its own.
            var cube = GetCubeModeData();
            if (DataClassHandler<CubeModeData>.isNew) cube.SetDefaultData();

            var mainTask = GetMainTaskData();
            if (DataClassHandler<MainTaskData>.isNew) mainTask.SetDefaultValue();
            mainTask.Init();

            var shop = DataClassHandler<ShopData>.data;
            if (DataClassHandler<ShopData>.isNew) shop.SetDefaultValue();
            shop.Init();
        }

        public PlayerInfoData GetPlayerInfoData()
        {
            return DataClassHandler<PlayerInfoData>.data;
        }

        public ClassicModeData GetClassicModeData()
        {
            return DataClassHandler<ClassicModeData>.data;
        }

        public CubeModeData GetCubeModeData()
        {
            return DataClassHandler<CubeModeData>.data;
        }

        public MainTaskData GetMainTaskData()
        {
            return DataClassHandler<MainTaskData>.data;
        }
    }
}
