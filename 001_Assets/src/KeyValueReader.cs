/*
 * Parses key=value text into a dictionary, lowercasing keys on insert and on every lookup so that
 * keys match regardless of case. Parse can be called more than once and adds to the same
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
 
public class KeyValueReader
{
    private Dictionary<string, string> dict = new Dictionary<string, string>();
 
    public KeyValueReader()
    {
    }

    public void Parse(string text)
    {
        StringReader reader = new StringReader(text);
 
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            // Blank lines and lines starting with '#' are skipped.
            line = line.Trim();
            if (string.IsNullOrEmpty(line))
                continue;
 
            if (line.StartsWith("#"))
                continue;
 
            string key, value;
            if (ReadKeyValue(line, out key, out value))
            {
                Add(key, value);
            }
        }
    }

    private void Add(string key, string value)
    {
        key = key.ToLower();
        // A key seen twice, in any letter case, makes Dictionary.Add throw ArgumentException and
        // stops the parse.
        dict.Add(key, value);
    }
 
    private bool ReadKeyValue(string line, out string key, out string value)
    {
        int index = line.IndexOf('=');
        // Needs at least one character before the first '=', so lines with no '=' or a leading '='
        // are dropped. "a = b=c" yields key "a" and value "b=c".
        if (index > 0)
        {
            key = line.Substring(0, index).Trim();
            value = line.Substring(index + 1).Trim();
            return true;
        }
 
        key = null;
        value = null;
        return false;
    }
 
    public bool Contains(string key)
    {
        return dict.ContainsKey(key.ToLower());
    }
 
    public bool TryGetValue(string key, out string value)
    {
        return dict.TryGetValue(key.ToLower(), out value);
    }
 
    public string[] Keys
    {
        get { return dict.Keys.ToArray(); }
    }

    public string this[string key]
    {
        get
        {
            string value;
            if (dict.TryGetValue(key.ToLower(), out value))
                return value;
 
            // Unlike TryGetValue, the indexer throws on a missing key.
            throw new KeyNotFoundException(key);
        }
    }
}
