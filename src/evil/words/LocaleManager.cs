/*
 * Wraps the localization library's LanguageManager: strings are looked up by the LocaleKeys name,
 * and at start the language switches to the device's culture when it is supported.
 */
using SmartLocalization;
using UnityEngine;

namespace evil.words
{
    public class LocaleManager : MonoBehaviour
    {
        public static string GetLocalizedString(LocaleKeys key)
        {
            // __NONE maps to an empty string, so a dialog can leave a text slot blank.
            if (key.Equals(LocaleKeys.__NONE))
            {
                return string.Empty;
            }
            
            return LanguageManager.Instance.GetTextValue(key.ToString());
        }

        public static string GetLocalizedString(LocaleKeys key, int count)
        {
            return LanguageManager.Instance.GetTextValue(key.ToString(), count);
        }

        public void Start()
        {
            LanguageManager.SetDontDestroyOnLoad();
            
            LanguageManager manager = LanguageManager.Instance;
            SmartCultureInfo deviceCulture = manager.GetDeviceCultureIfSupported();
            // When the device culture is unsupported, the library's current language is kept.
            if(deviceCulture != null)
                manager.ChangeLanguage(deviceCulture);   
        }
    }
}
