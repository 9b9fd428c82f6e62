// I2 Localization stand-in: LocalizationManager over the game's plain term table Data/Terms.tsv (working replacement).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static partial class LocalizationManager
    {
        private static readonly Dictionary<string, string> knownCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "English", "en" }, { "German", "de" }, { "French", "fr" }, { "Spanish", "es" }, { "Italian", "it" },
            { "Portuguese", "pt" }, { "Portuguese (Brazil)", "pt-BR" }, { "Russian", "ru" }, { "Polish", "pl" },
            { "Turkish", "tr" }, { "Dutch", "nl" }, { "Swedish", "sv" }, { "Czech", "cs" }, { "Ukrainian", "uk" },
            { "Japanese", "ja" }, { "Korean", "ko" }, { "Chinese", "zh" }, { "Chinese (Simplified)", "zh-CN" },
            { "Chinese (Traditional)", "zh-TW" }, { "Arabic", "ar" }, { "Hebrew", "he" }
        };

        private static List<string> languages;
        private static Dictionary<string, string[]> terms;
        private static string currentLanguage;

        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager()
        {
            EngineLoop.ResetHooks += () => currentLanguage = null;
        }

        public static string DefaultTermsPath => Path.Combine(AppContext.BaseDirectory, "Data", "Terms.tsv");

        public static string CurrentLanguage
        {
            get
            {
                EnsureLoaded();
                if (currentLanguage == null)
                {
                    string system = Application.systemLanguage.ToString();
                    currentLanguage = languages.FirstOrDefault(l => string.Equals(l, system, StringComparison.OrdinalIgnoreCase))
                        ?? languages.FirstOrDefault() ?? "English";
                }
                return currentLanguage;
            }
            set
            {
                EnsureLoaded();
                string language = languages.FirstOrDefault(l => string.Equals(l, value, StringComparison.OrdinalIgnoreCase))
                    ?? GetLanguageFromCode(value) ?? value;
                if (string.IsNullOrEmpty(language) || language == CurrentLanguage)
                {
                    return;
                }
                // The chosen language is held only in this static field, which
                // EngineLoop.ResetHooks clears. I2 Localization also stores the chosen language in
                // its persistent settings, so it comes back at the next start.
                currentLanguage = language;
                LocalizeAll(true);
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                return GetLanguageCode(CurrentLanguage);
            }
            set
            {
                string language = GetLanguageFromCode(value);
                if (language != null)
                {
                    CurrentLanguage = language;
                }
            }
        }

        public static CultureInfo CurrentCulture
        {
            get
            {
                try
                {
                    return CultureInfo.GetCultureInfo(CurrentLanguageCode);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            TryGetTranslation(Term, out string translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
            return translation;
        }

        // A term whose cell is empty for the language gives the first language's text.
        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            // FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters and
            // localParametersRoot are ignored in this stub. Right-to-left text therefore comes
            // back unfixed and parameter tags unreplaced, whereas I2 Localization applies both
            // when asked.
            Translation = null;
            EnsureLoaded();
            if (string.IsNullOrEmpty(Term) || !terms.TryGetValue(Term, out string[] row))
            {
                return false;
            }
            int column = languages.FindIndex(l => string.Equals(l, overrideLanguage ?? CurrentLanguage, StringComparison.OrdinalIgnoreCase));
            string text = column >= 0 && column < row.Length ? row[column] : null;
            if (string.IsNullOrEmpty(text) && row.Length > 0)
            {
                text = row[0];
            }
            Translation = text ?? "";
            return true;
        }

        public static string GetLanguageCode(string LanguageName)
        {
            if (LanguageName != null && knownCodes.TryGetValue(LanguageName, out string code))
            {
                return code;
            }
            CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                .FirstOrDefault(c => string.Equals(c.EnglishName, LanguageName, StringComparison.OrdinalIgnoreCase));
            return culture?.Name ?? "";
        }

        public static string GetLanguageFromCode(string Code, bool exactMatch = true)
        {
            if (string.IsNullOrEmpty(Code))
            {
                return null;
            }
            EnsureLoaded();
            string language = languages.FirstOrDefault(l => string.Equals(GetLanguageCode(l), Code, StringComparison.OrdinalIgnoreCase));
            if (language == null && !exactMatch)
            {
                string baseCode = Code.Split('-')[0];
                language = languages.FirstOrDefault(l => string.Equals(GetLanguageCode(l).Split('-')[0], baseCode, StringComparison.OrdinalIgnoreCase));
            }
            return language;
        }

        public static void LocalizeAll(bool Force = false)
        {
            foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize();
            }
            OnLocalizeEvent?.Invoke();
        }

        // Host side: reads a term table (first row "Key<TAB>Language...", then one row a term) in place of the shipped one.
        public static void LoadTerms(string path)
        {
            var newLanguages = new List<string>();
            var newTerms = new Dictionary<string, string[]>();
            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path, Encoding.UTF8);
                if (lines.Length > 0)
                {
                    newLanguages.AddRange(lines[0].TrimEnd('\r').Split('\t').Skip(1).Select(l => l.Trim()).Where(l => l.Length > 0));
                }
                foreach (string line in lines.Skip(1))
                {
                    string[] cells = line.TrimEnd('\r').Split('\t');
                    if (cells.Length == 0 || string.IsNullOrWhiteSpace(cells[0]))
                    {
                        continue;
                    }
                    newTerms[cells[0].Trim()] = cells.Skip(1).Select(Unescape).ToArray();
                }
            }
            if (newLanguages.Count == 0)
            {
                newLanguages.Add("English");
            }
            languages = newLanguages;
            terms = newTerms;
            if (currentLanguage != null && !languages.Contains(currentLanguage))
            {
                currentLanguage = null;
            }
        }

        private static string Unescape(string cell)
        {
            if (cell.IndexOf('\\') < 0)
            {
                return cell;
            }
            var sb = new StringBuilder(cell.Length);
            for (int i = 0; i < cell.Length; i++)
            {
                char c = cell[i];
                if (c == '\\' && i + 1 < cell.Length)
                {
                    char next = cell[i + 1];
                    if (next == 'n' || next == 't' || next == '\\')
                    {
                        sb.Append(next == 'n' ? '\n' : next == 't' ? '\t' : '\\');
                        i++;
                        continue;
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private static void EnsureLoaded()
        {
            if (terms == null)
            {
                LoadTerms(DefaultTermsPath);
            }
        }
    }
}
