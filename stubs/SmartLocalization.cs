// A small working replacement for the SmartLocalization plug-in: ChangeLanguage(code) loads the
// language file shipped with the game (Localization/CODE.txt, "key=value" lines) and throws where
// there is none; GetTextValue(key) reads the loaded language.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance => instance ??= new LanguageManager();

        public void ChangeLanguage(string code)
        {
            var loaded = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization", code + ".txt")))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            texts = loaded;
        }

        public string GetTextValue(string key) => texts.TryGetValue(key, out var text) ? text : null;
    }
}
