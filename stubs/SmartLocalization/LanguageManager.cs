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

        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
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

        static string LanguageFile(string languageCode)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Language." + languageCode + ".resx");
        }

        // The simulated device speaks English, the only language the game ships.
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            return File.Exists(LanguageFile("en")) ? new SmartCultureInfo("en") : null;
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            if (cultureInfo == null || !File.Exists(LanguageFile(cultureInfo.languageCode)))
            {
                Debug.Log("[SmartLocalization] Warning: language not available: " + (cultureInfo == null ? "null" : cultureInfo.languageCode));
                return;
            }
            texts = Load(LanguageFile(cultureInfo.languageCode));
            Debug.Log("[SmartLocalization] ChangeLanguage " + cultureInfo.languageCode + " (" + texts.Count + " keys)");
        }

        public string GetTextValue(string key)
        {
            string value;
            if (Texts.TryGetValue(key, out value)) return value;
            Debug.Log("[SmartLocalization] Warning: no text for key " + key);
            // A missing key gives back the key itself in this stub, unlike Smart Localization,
            // which returns null for a key it does not have.
            return key;
        }

        // English plural rule: 1 takes the key itself, any other count KEY_PLURAL when the file has it.
        public string GetTextValue(string key, int count)
        {
            string plural;
            if (count != 1 && Texts.TryGetValue(key + "_PLURAL", out plural)) return plural;
            return GetTextValue(key);
        }

        Dictionary<string, string> Texts { get { return texts ?? (texts = Load(LanguageFile("en"))); } }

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
