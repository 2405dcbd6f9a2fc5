/*
 * Pulls tunable spawn chances from remote settings once and copies them into Configration. The
 * static constructor builds a persistent GameObject with this component the first time the type is
 * touched, and Start subscribes to RemoteSettings.Updated. The first update parses the game_config
 * JSON and falls back to defaults when parsing throws or gives null. It then writes the values and
 * destroys the container.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class ConfigrationRemote : MonoBehaviour
{
    public static ConfigrationRemote instance;

    /// <summary>
    /// Runs once, before the type is first used, so reading instance or calling begin is enough to
    /// create the container.
    /// </summary>
    static ConfigrationRemote()
    {
        GameObject container = new GameObject("config_remote_config");
        DontDestroyOnLoad(container);
        instance = container.AddComponent<ConfigrationRemote>();
    }

    [Serializable]
    public class Config
    {
        public float GenerateChanceBlackHole = 0f;
        public float GenerateChanceBlockCellCount = 6;
        public float GenerateChanceBlock = 0.4f;
        public float GenerateChanceBlockDoubleBlood = 0.25f;
        public float GenerateChanceNewBullet = 1f;
        public float GenerateChanceSuperLaser = 0.1f;
        public float GenerateChanceNewCoin = 0.2f;
        public float GenerateChanceBoom = 0.1f;
        public float GenerateChanceWormHole = 0.1f;

        public int GenerateStartLevelWormHole = 11;
    }
    private bool canDestroy = false;
    public void begin()
    {
    }

    void Start()
    {
        RemoteSettings.Updated += handleRemoteUpdate;
    }

    private void handleRemoteUpdate()
    {
        // Unsubscribes first, so later remote updates are ignored and the values are applied only
        // once.
        RemoteSettings.Updated -= handleRemoteUpdate;
        Config config = null;

        string gameConfig = RemoteSettings.GetString("game_config", string.Empty);
        Debug.LogError("remote game config:" + gameConfig);
        try
        {
            config = JsonUtility.FromJson<Config>(gameConfig);
        }
        catch (Exception e)
        {
            Debug.LogError("parse remote game config error:" + e.Message + "! use default config!");
        }
        if (config == null)
        {
            config = new Config();
        }

        setValue(config);

        Destroy(gameObject);
    }
    private void setValue(Config config)
    {
        Configration.GenerateChanceBlockCellCount = config.GenerateChanceBlockCellCount;
        Configration.GenerateChanceBlock = config.GenerateChanceBlock;
        Configration.GenerateChanceBlockDoubleBlood = config.GenerateChanceBlockDoubleBlood;
        Configration.GenerateChanceNewBullet = config.GenerateChanceNewBullet;
        Configration.GenerateChanceSuperLaser = config.GenerateChanceSuperLaser;
        Configration.GenerateChanceNewCoin = config.GenerateChanceNewCoin;
        Configration.GenerateChanceBoom = config.GenerateChanceBoom;
        Configration.GenerateChanceBlackHole = config.GenerateChanceBlackHole;
        Configration.GenerateChanceWormHole = config.GenerateChanceWormHole;
        Configration.GenerateStartLevelWormHole = config.GenerateStartLevelWormHole;
    }
}
