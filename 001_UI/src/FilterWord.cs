/*
 * Init loads the word list from config into the shared BadWordFilter instance, and Filter then
 * masks matches case-insensitively. Until Init runs the list is empty, so Filter masks nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;

/// <summary>
/// 敏感词过滤，词表来自配置main/filterWords
/// </summary>
public class FilterWord
{
    public static readonly FilterWord BadWordFilter = new FilterWord();

    private readonly List<string> _words = new List<string>();

    /// <summary>
    /// 上次Filter找到的敏感词
    /// </summary>
    public List<string> IllegalWords { get; private set; }

    public string IllegalWordsText
    {
        // Empty text only before the first Filter call; afterwards the list exists even when
        // nothing matched.
        get { return IllegalWords == null ? string.Empty : string.Join(",", IllegalWords.ToArray()); }
    }

    public static void Init()
    {
        BadWordFilter._words.Clear();
        IList words = ConfigUtil.GetConfig<IList>("main/filterWords");
        if (words != null)
        {
            foreach (object w in words)
            {
                // Trimmed and lower-cased so that Filter, which searches a lower-cased copy of the
                // text, matches any letter case; null and blank entries are dropped.
                string word = w == null ? null : w.ToString().Trim().ToLowerInvariant();
                if (!string.IsNullOrEmpty(word))
                {
                    BadWordFilter._words.Add(word);
                }
            }
        }
        // 长词优先匹配
        BadWordFilter._words.Sort((a, b) => b.Length - a.Length);
    }

    /// <summary>
    /// 把敏感词替换为mask，找到的词放入IllegalWords
    /// </summary>
    public string Filter(string text, char mask = '*')
    {
        // Replaced on every call, so it only reports the most recent text.
        IllegalWords = new List<string>();
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        char[] chars = text.ToCharArray();
        char[] lower = text.ToLowerInvariant().ToCharArray();
        foreach (string word in _words)
        {
            // Rebuilt for each word so earlier masking shows up. Example: words "abc" and "b" with
            // text "xABCb": "abc" masks positions 1–3, leaving "x\0\0\0b"; "b" then matches only
            // at 4, giving "x****" and IllegalWords ["ABC", "b"].
            string current = new string(lower);
            int idx = current.IndexOf(word, StringComparison.Ordinal);
            if (idx < 0)
            {
                continue;
            }
            // Takes the original casing from text, and only the first occurrence of each word.
            IllegalWords.Add(text.Substring(idx, word.Length));
            while (idx >= 0)
            {
                for (int i = idx; i < idx + word.Length; i++)
                {
                    chars[i] = mask;
                    lower[i] = '\0';
                }
                // Searches on after the masked span, so occurrences are found left to right and
                // never overlap.
                idx = current.IndexOf(word, idx + word.Length, StringComparison.Ordinal);
            }
        }
        return new string(chars);
    }
}
