/*
 * Looks up localized strings from a text asset of key=value lines that is parsed in full on the
 * first Get and then cached. A missing key comes back wrapped in percent signs. A generic base
 * class also picks, from a list of assets, the one whose name ends with a language code and hands
 * it to the subclass's Execute.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.ZenraNo
{
    public class Lang : MonoBehaviour
    {
        public TextAsset textAsset;

        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        bool inited;

        /// <summary>
        /// Runs once only. inited is set even when no text asset is assigned, so the dictionary
        /// then stays empty and every Get returns the %key% form.
        /// </summary>
        private void Init()
        {
            if (!inited)
            {
                if (textAsset)
                {
                    StringReader reader = new StringReader(textAsset.text);

                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int ind = line.IndexOf('=');
                        string key;
                        string value;

                        // A line without '=' maps to itself, and only the first '=' splits the
                        // line, so "a=b=c" gives key "a" and value "b=c".
                        if (ind == -1)
                        {
                            key = value = line;
                        }
                        else
                        {
                            key = line.Substring(0, ind);
                            value =
                                line.Substring(ind + 1, line.Length - ind - 1);
                        }

                        key = key.Trim();
                        if (string.IsNullOrEmpty(key))
                            continue;

                        // When a key repeats, the first occurrence wins and later lines are
                        // ignored.
                        if (dictionary.ContainsKey(key))
                            continue;

                        value = value.Trim();
                        // Turns the two-character sequence backslash-n into a real line break, so
                        // values can span several lines.
                        if (value.Contains(@"\n"))
                        {
                            value = value.Replace(@"\n", "\n");
                        }
                        dictionary.Add(key, value);
                    }
                }
                inited = true;
            }
        }

        public string Get(string key)
        {
            Init();

            string value;
            if (dictionary.TryGetValue(key, out value))
                return value;

            return string.Format("%{0}%", key);
        }
    }

    [ExecuteInEditMode]
    public abstract class LocalizationBase<UNIT> : MonoBehaviour where UNIT : Object
    {
        public UNIT[] units;

        public abstract void Execute(UNIT unit);

        public void Execute(string language)
        {
            // Matches the asset name's ending without regard to case, and the first match wins;
            // with no match, Execute(UNIT) receives null.
            UNIT unit = units.Where(u => u.name.EndsWith(language,
                                                         System.StringComparison.
                                                             OrdinalIgnoreCase))
                .FirstOrDefault();
            Execute(unit);
        }
    }
}
