/*
 * Splits text into words at spaces, tabs, line breaks and a fixed set of punctuation marks.
 * Hyphens and apostrophes are not separators, so they stay inside words.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CorrectIt
{
    public static class TextSplitter
    {
        public static string[] Split(string s)
        {
            string[] arr = s.Split(
                new char[] 
                {
                    ' ',
                    '\r',
                    '\n',
                    '.',
                    '"',
                    ',',
                    '!',
                    '?',
                    ':',
                    ';',
                    '\t',
                    '_',
                    '#'
                });

            Collection<string> words = new Collection<string>();

            foreach (string piece in arr)
            {
                // Two separators in a row, such as ". ", give an empty piece, which is dropped:
                // "Ja. Nein" gives "Ja" and "Nein".
                if (!String.IsNullOrEmpty(piece))
                {
                    words.Add(piece);
                }
            }

            return words.ToArray();
        }
    }
}
