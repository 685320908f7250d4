/*
 * Holds game settings parsed from remote-settings JSON, falling back to serialized inspector
 * strings and numbers when a remote key is absent. When remote settings finish fetching or update,
 * Load rebuilds every value, sets Loaded and raises Completed. Readers should wait for that event
 * or check Loaded before reading. Map info is always parsed from the local string and never from a
 * remote key.
 */
using System.Collections.Generic;

using UnityEngine;

public class RemoteSettingsManager : MonoBehaviour
{
    [SerializeField] string m_DragonInfo;
    [SerializeField] string m_CameraInfo;
    [SerializeField] string m_MapInfo;
    [SerializeField] string m_FakeNames1;
    [SerializeField] string m_FakeNames2;
    [SerializeField] int m_PlayTime;

    [SerializeField] int m_BattleCount;

    [SerializeField] float m_InterstitialChance;

    public event System.Action Completed;

    public bool Loaded { get; private set; }
    string dragonInfo => m_DragonInfo;
    string cameraInfo => m_CameraInfo;
    string mapInfo => m_MapInfo;
    string fakeNames1 => m_FakeNames1;
    string fakeNames2 => m_FakeNames2;
    int playTime => m_PlayTime;
    int battleCount => m_BattleCount;
    float interstitialChance => m_InterstitialChance;

    public DragonInfo DragonInfo { get; private set; }
    public PlayerCameraInfo CameraInfo { get; private set; }
    public MapInfo MapInfo { get; private set; }

    public string[] FakeNames { get; private set; }

    public int PlayTime { get; private set; }
    public int BattleCount { get; private set; }

    public float InterstitialChance { get; private set; }

    void Start()
    {
        RemoteSettings.Completed += OnComplete;
        RemoteSettings.Updated += OnUpdate;
    }

    void OnDestroy()
    {
        RemoteSettings.Completed -= OnComplete;
        RemoteSettings.Updated -= OnUpdate;
    }

    void OnComplete(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        const bool LOAD_LOCAL = true;
        // With LOAD_LOCAL true, loading is skipped only when the fetch both came from the server
        // and changed settings.
        if (!(LOAD_LOCAL && wasUpdatedFromServer && settingsChanged))
        {
            Load();
        }
    }

    void OnUpdate()
    {
        Load();
    }

    void Load()
    {
        DragonInfo = new DragonInfo(JsonUtility.FromJson<DragonInfo.Json>(RemoteSettings.GetString("dragonInfo", dragonInfo)));
        CameraInfo = new PlayerCameraInfo(JsonUtility.FromJson<PlayerCameraInfo.Json>(RemoteSettings.GetString("cameraInfo", cameraInfo)));
        MapInfo = new MapInfo(JsonUtility.FromJson<MapInfo.Json>(mapInfo));
        // The two name lists are spliced into a single JSON object as array1 and array2 because
        // JsonUtility cannot parse a bare top-level array.
        FakeNames = JsonUtility.FromJson<ListArrayWrapper>("{\"array1\":" + RemoteSettings.GetString("fakeNames1", fakeNames1) + ",\"array2\":" + RemoteSettings.GetString("fakeNames2", fakeNames2) + "}").Array;
        PlayTime = RemoteSettings.GetInt("playTime", playTime);
        BattleCount = RemoteSettings.GetInt("battleCount", battleCount);
        InterstitialChance = RemoteSettings.GetFloat("interstitialChance", interstitialChance);

        // Set before Completed is raised, so handlers already see Loaded as true.
        Loaded = true;
        Completed?.Invoke();
    }

    [System.Serializable]
    class ListArrayWrapper
    {
        [SerializeField] string[] array1;
        [SerializeField] string[] array2;

        public string[] Array
        {
            get
            {
                var names = new List<string>();
                names.AddRange(array1);
                names.AddRange(array2);
                return names.ToArray();
            }
        }
    }
}
