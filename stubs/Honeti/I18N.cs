// Stand-in for the Honeti I18N plug-in: the current language and the app's strings, read from
// src/Resources/I18N.tsv (a row a key, a column a LanguageCode).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Honeti
{
    public class I18N : MonoBehaviour
    {
        public static I18N instance;

        public delegate void LanguageChangedHandler(LanguageCode newLanguage);
        public static event LanguageChangedHandler OnLanguageChanged;

        public LanguageCode gameLang = LanguageCode.EN;

        readonly Dictionary<string, Dictionary<LanguageCode, string>> strings = new Dictionary<string, Dictionary<LanguageCode, string>>();

        void Awake()
        {
            instance = this;
            var rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I18N.tsv")).Select(line => line.Split('\t')).ToArray();
            var languages = rows[0].Skip(1).Select(Enum.Parse<LanguageCode>).ToArray();
            foreach (var row in rows.Skip(1))
                strings[row[0]] = languages.Select((language, i) => (language, text: row[i + 1])).ToDictionary(c => c.language, c => c.text);
        }

        public LanguageCode GetCurrentLanguage() => gameLang;

        /// <summary>Translates every text again, then tells the listeners.</summary>
        public void setLanguage(LanguageCode language)
        {
            gameLang = language;
            I18NText.all.RemoveAll(text => text == null);
            foreach (var text in I18NText.all.ToArray())
                text.updateTranslation(false);
            OnLanguageChanged?.Invoke(language);
        }

        /// <summary>A key that has no row is shown as it is.</summary>
        internal string Translate(string key) => strings.TryGetValue(key, out var row) ? row[gameLang] : key;
    }
}
