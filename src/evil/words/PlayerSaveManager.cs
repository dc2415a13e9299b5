/*
 * Keeps the player's save data as a keyed PlayerSaveData, read from a binary file on first access
 * and rewritten in full on every change. The singleton is created on first access and persists
 * across scenes, and on waking it records the first launch time. GetSaveProperty reads values by
 * casting the stored object, and integer counters go through AddPropertyValue and
 * SubtractPropertyValue, which clamp at zero. At start it also records whether another app is
 * installed, in save data, analytics and push tags.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using evil.pushNotification;
using SA.Common.Pattern;
using evil.analytics;
using evil.words.models;

namespace evil.words
{
    public class PlayerSaveManager : MonoBehaviour
    {
        public bool ForceCurrentVersion = false;
        private PlayerSaveData _data = null;
        private PlayerSaveData saveData
        {
            get
            {
                // Loaded once per run. The session count is raised in memory on that first load
                // and written with the next save.
                if (_data == null)
                {
                    _data = DoLoadData();
                    _data.session_count++;
                }
                
                return _data;
            }
        }

        
        private static PlayerSaveManager _instance = null;
        public static PlayerSaveManager Instance {
            get
            {
                // _instance is assigned in Awake, which runs when the object is activated, so the
                // getter returns the new component.
                if (_instance == null)
                {
                    var go = new GameObject();
                    go.SetActive(false);
                    go.AddComponent<PlayerSaveManager>();
                    go.name = "PlayerSaveManager";
                    go.SetActive(true);
                }
                
                return _instance;
            }
        }
        
        public static bool IsFirstLaunch { get; private set; }
        
        public void Awake()
        {
            if (_instance == null)
            {
                // Set before Init, whose first read loads the binary save file.
                System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                _instance = this;
                DontDestroyOnLoad(gameObject);
                Init();
            }
            else if (_instance != null && _instance != this)
            {
                Destroy(this);
            }
        }

        private void Init()
        {
            // A stored first launch time equal to DateTime.MinValue is treated as never launched.
            IsFirstLaunch = Instance.GetSaveProperty<System.DateTime>(PlayerSaveProperty.first_launch) == System.DateTime.MinValue;

            if (IsFirstLaunch)
            {
                Instance.DoSaveData(PlayerSaveProperty.first_launch, System.DateTime.Now);
                DoSaveData(PlayerSaveProperty.allow_prod_analytics, true);
            }
        }

        private void Start()
        {
            if (EvilPlatform.isIOS)
            {
                // iOS checks a URL scheme. Other platforms, the editor included, ask for a package
                // check and wait for the callback.
                var isInstalled = SA.IOSNative.System.SharedApplication.CheckUrl("syrivia://");
                SetEAInstalled(isInstalled);
            }
            else
            {
                AndroidNativeUtility.OnPackageCheckResult += OnEAInstallCheck;
                Singleton<AndroidNativeUtility>.Instance.CheckIsPackageInstalled("com.syrivia.app");
            }
        }

        private void OnEAInstallCheck(AN_PackageCheckResult result)
        {
            // Detached on the first result, so the check is recorded once.
            AndroidNativeUtility.OnPackageCheckResult -= OnEAInstallCheck;
            SetEAInstalled(result.IsSucceeded);
        }

        private void SetEAInstalled(bool isInstalled)
        {
            Instance.DoSaveData(PlayerSaveProperty.is_evil_apples_installed, isInstalled);
            AnalyticsManager.Instance.UpdateUserData("Evil Apples Installed", isInstalled.ToString());
            PushNotificationManager.Instance.SetTag("Evil Apples Installed", isInstalled.ToString());
        }

        private PlayerSaveData DoLoadData()
        {
            // Random.Range with ints excludes the maximum, so the argument is 0 to 9998.
            PlayerSaveData saveData = new PlayerSaveData(Random.Range(0, 9999));
            // IsVersionCurrent runs first on every load and updates the stored build number. With
            // ForceCurrentVersion set, a new build starts from fresh data instead of the file.
            if (!IsVersionCurrent() && ForceCurrentVersion)
            {
                return saveData;
            }
            
            if (File.Exists(Application.persistentDataPath + "/player_data.ew"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + "/player_data.ew", FileMode.Open);
                try
                {
                    // finally closes the file even if deserialization throws; the exception still
                    // propagates.
                    saveData = bf.Deserialize(file) as PlayerSaveData;
                }
                finally
                {
                    file.Close();
                }
            }

            return saveData;
        }

        public int AddPropertyValue(PlayerSaveProperty property, int value)
        {
            var savedValue = GetSaveProperty<int>(property) + value;
            // Clamped at zero: adding -5 to 2 stores 0.
            if (savedValue < 0)
            {
                savedValue = 0;
            }
            DoSaveData(property, savedValue);
            return savedValue;
        }

        public int SubtractPropertyValue(PlayerSaveProperty property, int value)
        {
            var savedValue = GetSaveProperty<int>(property) - value;
            if (savedValue < 0)
            {
                savedValue = 0;
            }
            DoSaveData(property, savedValue);
            return savedValue;
        }

        public void DoSaveData(PlayerSaveProperty property, object value)
        {
            saveData[property] = value;
            // Every single change rewrites the whole file.
            DoSaveData(saveData);
        }

        public void DoSaveData(PlayerSaveData saveData)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // FileMode.Create replaces any existing file.
            FileStream file = File.Open(Application.persistentDataPath + "/" + saveData.file_name, FileMode.Create);
            bf.Serialize(file, saveData);
            file.Close();
        }

        public T GetSaveProperty<T>(PlayerSaveProperty property)
        {
            // The stored object is cast directly, so T must match the stored type or the cast
            // throws.
            return (T)saveData[property];
        }

        //CHECK IF THIS IS THE FIRST TIME USER HAS OPENED THIS VERSION
        private bool IsVersionCurrent()
        {
            const string KEY = "currentBuildNumber";
            var buildNumber = CurrentBundleVersionHelper.BuildNumber;
            // Returns false the first time a build number is seen, and stores it. With 41 stored
            // and build 42, it writes 42 and returns false; the next launch returns true.
            if (PlayerPrefs.HasKey(KEY))
            {
                var cachedVersion = PlayerPrefs.GetInt(KEY);
                if (cachedVersion != buildNumber)
                {
                    PlayerPrefs.SetInt(KEY, buildNumber);
                    return false;
                }
            }
            else
            {
                PlayerPrefs.SetInt(KEY, buildNumber);
                return false;
            }

            return true;
        }
    }
}
