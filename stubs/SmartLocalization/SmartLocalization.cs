// Small replacement for the Smart Localization package: loads the languages and texts from Resources/Languages.json and switches between them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;

        public SmartCultureInfo(string languageCode, string englishName, string nativeName)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
            this.nativeName = nativeName;
        }
    }

    /// <summary>
    /// Holds the texts of one language at a time. The data file lists each language as
    /// { "code", "englishName", "nativeName", "texts": { key: text } }; English is loaded until
    /// ChangeLanguage picks another.
    /// </summary>
    public class LanguageManager : MonoBehaviour
    {
        const string DataFile = "Languages";
        const string DefaultLanguage = "en";

        public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

        static LanguageManager instance;

        [NonSerialized] List<SmartCultureInfo> cultures = new List<SmartCultureInfo>();
        [NonSerialized] Dictionary<string, Dictionary<string, string>> textsByCode = new Dictionary<string, Dictionary<string, string>>();
        [NonSerialized] Dictionary<string, string> texts = new Dictionary<string, string>();

        [field: NonSerialized] public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) new GameObject("LanguageManager").AddComponent<LanguageManager>();
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            Load();
        }

        void Load()
        {
            TextAsset data = Resources.Load<TextAsset>(DataFile);
            if (data == null)
            {
                Debug.LogError("LanguageManager: Resources/" + DataFile + " not found");
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(data.text))
            {
                foreach (JsonElement language in document.RootElement.GetProperty("languages").EnumerateArray())
                {
                    string code = language.GetProperty("code").GetString();
                    cultures.Add(new SmartCultureInfo(code, language.GetProperty("englishName").GetString(), language.GetProperty("nativeName").GetString()));
                    Dictionary<string, string> table = new Dictionary<string, string>();
                    foreach (JsonProperty text in language.GetProperty("texts").EnumerateObject()) table[text.Name] = text.Value.GetString();
                    textsByCode[code] = table;
                }
            }
            Select(DefaultLanguage);
        }

        bool Select(string languageCode)
        {
            SmartCultureInfo culture = Find(languageCode);
            if (culture == null) return false;
            CurrentlyLoadedCulture = culture;
            texts = textsByCode[culture.languageCode];
            return true;
        }

        SmartCultureInfo Find(string languageCode)
        {
            foreach (SmartCultureInfo culture in cultures)
            {
                if (string.Equals(culture.languageCode, languageCode, StringComparison.OrdinalIgnoreCase)) return culture;
            }
            return null;
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo) { ChangeLanguage(cultureInfo == null ? null : cultureInfo.languageCode); }

        public void ChangeLanguage(string languageCode)
        {
            if (!Select(languageCode))
            {
                Debug.LogError("LanguageManager: language not supported: " + languageCode);
                return;
            }
            OnChangeLanguage?.Invoke(this);
        }

        public List<SmartCultureInfo> GetSupportedLanguages() { return new List<SmartCultureInfo>(cultures); }

        public bool IsCultureSupported(string languageCode) { return Find(languageCode) != null; }

        public SmartCultureInfo GetDeviceCultureIfSupported() { return Find(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName); }

        /// <summary>The text of key in the loaded language; a key missing from the data comes back as itself.</summary>
        public string GetTextValue(string key)
        {
            if (key == null) return null;
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
