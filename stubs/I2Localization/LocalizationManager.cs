// Stand-in for the I2 Localization plug-in's LocalizationManager (namespace I2.Loc): reads the project's terms table
// and keeps the language that is set in PlayerPrefs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string current;

        /// The table is Resources/I2Languages: a Key column, then one column per language.
        static void Load()
        {
            if (languages != null) return;
            string[] rows = Resources.Load<TextAsset>("I2Languages").text.Replace("\r", "").Split('\n').Where(r => r.Length > 0).ToArray();
            languages = rows[0].Split('\t').Skip(1).ToList();
            terms = rows.Skip(1).Select(r => r.Split('\t')).ToDictionary(r => r[0], r => r.Skip(1).ToArray());
            current = languages.Contains(PlayerPrefs.GetString("Language")) ? PlayerPrefs.GetString("Language") : languages[0];
        }

        internal static void Forget() => languages = null;

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(languages);
        }

        public static string CurrentLanguage
        {
            get { Load(); return current; }
            set { Load(); if (languages.Contains(value)) PlayerPrefs.SetString("Language", current = value); }
        }

        public static string GetTranslation(string term)
        {
            Load();
            return terms.TryGetValue(term, out string[] texts) ? texts[languages.IndexOf(current)] : term;
        }
    }
}
