// Stand-in for Smart Localization (SmartLocalization): texts by key from Resources/Localization/Language.<code>.resx.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;
        public bool isRightToLeft;

        public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
            this.isRightToLeft = isRightToLeft;
        }
    }

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        [NonSerialized] Dictionary<string, string> texts;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                return instance;
            }
        }

        public static void SetDontDestroyOnLoad() { DontDestroyOnLoad(Instance.gameObject); }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static string LanguageFile(string languageCode)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Language." + languageCode + ".resx");
        }

        // The simulated device speaks English, the only language the game ships.
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            return File.Exists(LanguageFile("en")) ? new SmartCultureInfo("en", "English", "English", false) : null;
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            if (cultureInfo == null || !File.Exists(LanguageFile(cultureInfo.languageCode)))
            {
                Debug.Log("[SmartLocalization] Warning: language not available: " + (cultureInfo == null ? "null" : cultureInfo.languageCode));
                return;
            }
            texts = Load(LanguageFile(cultureInfo.languageCode));
            CurrentlyLoadedCulture = cultureInfo;
            Debug.Log("[SmartLocalization] ChangeLanguage " + cultureInfo.languageCode + " (" + texts.Count + " keys)");
        }

        public string GetTextValue(string key)
        {
            string value;
            if (Texts.TryGetValue(key, out value)) return value;
            Debug.Log("[SmartLocalization] Warning: no text for key " + key);
            return key;
        }

        // English plural rule: 1 takes the key itself, any other count KEY_PLURAL when the file has it.
        public string GetTextValue(string key, int count)
        {
            if (count != 1 && Texts.ContainsKey(key + "_PLURAL")) return Texts[key + "_PLURAL"];
            return GetTextValue(key);
        }

        Dictionary<string, string> Texts
        {
            get
            {
                if (texts == null)
                {
                    CurrentlyLoadedCulture = new SmartCultureInfo("en", "English", "English", false);
                    texts = Load(LanguageFile("en"));
                }
                return texts;
            }
        }

        static readonly Dictionary<string, Dictionary<string, string>> cache = new Dictionary<string, Dictionary<string, string>>();

        static Dictionary<string, string> Load(string path)
        {
            Dictionary<string, string> result;
            if (cache.TryGetValue(path, out result)) return result;
            result = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                Debug.Log("[SmartLocalization] Warning: missing language file " + path);
                return result;
            }
            foreach (var data in XDocument.Load(path).Root.Elements("data"))
            {
                var name = (string)data.Attribute("name");
                var value = data.Element("value");
                if (name != null) result[name] = value == null ? "" : value.Value;
            }
            return cache[path] = result;
        }
    }
}
