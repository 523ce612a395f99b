/*
 * Makes a copy of a text with random spelling mistakes, mostly German spelling confusions. Produce
 * stores the text, PrepareWordlings splits it into words and records where each word starts, and
 * MakeErrors changes random words and writes them back into _errorText. For each change, Change
 * draws one rule from a weighted list built in the constructor. The private steps share _words,
 * _wordlings and _errorText, so PrepareWordlings must run before MakeErrors, which Produce
 * ensures.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CorrectIt
{
    public class ErrorProducer
    {
        /// <summary>
        /// Each rule takes one word and returns it with a mistake, or unchanged when the rule finds
        /// nothing to alter.
        /// </summary>
        delegate string makeError(string s);
        private Random rnd;
        private const int ERRORS = 10;
        private Collection<Wordling> _wordlings;
        private string _errorText;
        private string[] _words;
        /// <summary>
        /// Weighted pool of rules: a rule appears once per weight point, so a uniform draw favours
        /// heavier rules.
        /// </summary>
        private Collection<Delegate> probabilityError;

        public ErrorProducer()
        {
            rnd = new Random((int)DateTime.Now.Ticks);
            
            // The weights below add up to 46, so makeSLetter (weight 6) is drawn with chance 6/46
            // and makeSwitchCase (weight 1) with chance 1/46.
            probabilityError = new Collection<Delegate>();

            makeError d = new makeError(makeSwitchCase);
            probAdd(d, 1);

            d = new makeError(makeDuplicateLetter);
            probAdd(d, 1);

            d = new makeError(makeRemoveLetter);
            probAdd(d, 1);

            d = new makeError(makeSingleLetter);
            probAdd(d, 2);

            d = new makeError(makeSLetter);
            probAdd(d, 6);

            d = new makeError(makeTLetter);
            probAdd(d, 5);

            d = new makeError(makeKLetter);
            probAdd(d, 5);

            d = new makeError(makeFLetter);
            probAdd(d, 5);

            d = new makeError(makeILetter);
            probAdd(d, 5);

            d = new makeError(makeZLetter);
            probAdd(d, 5);

            d = new makeError(makeCHLetter);
            probAdd(d, 3);

            d = new makeError(makeAULetter);
            probAdd(d, 4);

            d = new makeError(makeIGLetter);
            probAdd(d, 3);
        }

        ~ErrorProducer()
        {
            _wordlings = null;
            _words = null;
            probabilityError = null;
        }
        
        /// <summary>
        /// A count of zero or less adds nothing, so that rule can never be drawn.
        /// </summary>
        private void probAdd(makeError e, int count)
        {
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    probabilityError.Add(e);
                }
            }
        }

        public void Prepare()
        {
        }

        /// <summary>
        /// Each word is searched from the end of the previous match, so a repeated word maps to its
        /// next occurrence instead of the first. In "der Hund und der Ball", the second "der" gets
        /// position 13, not 0.
        /// </summary>
        private void PrepareWordlings(string text)
        {
            int lastpos = 0;
            _wordlings = new Collection<Wordling>();
            _words = TextSplitter.Split(text);
            foreach (string word in _words)
            {
                int pos = text.IndexOf(word, lastpos);
                if (pos > -1)
                {
                    Wordling wl = new Wordling(pos, word);
                    _wordlings.Add(wl);
                    lastpos = pos + word.Length;
                }
                else
                {
                    throw (new InvalidOperationException());
                }
            }
        }

        /// <summary>
        /// Only a match after index 0 is replaced, so the first letters of a word never change. A
        /// match at index 0, or no match, returns s unchanged.
        /// </summary>
        private string replaceFirst(string s, string a, string b)
        {
            int pos = s.IndexOf(a);
            if (pos > 0)
            {
                string s1 = s.Substring(0, pos);
                string s2 = s.Substring(pos+ a.Length);
                s = s1 + b + s2;
            }
            return s;
        }

        /// <summary>
        /// Flips the case of the first character only: "Haus" becomes "haus" and "haus" becomes
        /// "Haus". For a digit, both branches keep it, so Change treats the call as no change.
        /// </summary>
        private string makeSwitchCase(string s)
        {
            if (s.Length > 0)
            {
                string a = s.ToUpper();
                string b = s.ToLower();

                if (a[0].Equals(s[0]))
                {
                    s = b[0] + s.Substring(1);
                }
                else if (b[0].Equals(s[0]))
                {
                    s = a[0] + s.Substring(1);
                }
            }
            return s;
        }

        private string makeDuplicateLetter(string s)
        {
            if (s.Length > 0)
            {
                // pos lies in 0..Length-1, and s1 ends with the letter at pos while s2 starts with
                // it, so that letter is doubled: "Hund" with pos 1 gives "Hu" + "und" = "Huund".
                int pos = rnd.Next(s.Length);
                string s1 = s.Substring(0, pos + 1);
                string s2 = s.Substring(pos);
                s = s1 + s2;
            }
            return s;
        }

        private string makeSingleLetter(string s)
        {
            string[] singleLetters = { "mm", "nn", "tt", "rr", "ss", "ll", "gg", "pp" };
            
            // Every listed pair found past index 0 loses one of its letters, so "Sonne" becomes
            // "Sone".
            for (int i = 0; i < singleLetters.Count(); i++)
            {
                int pos = s.IndexOf(singleLetters.ElementAt(i));
                if (pos > 0)
                {
                    string s1 = s.Substring(0, pos + 1);
                    string s2 = s.Substring(pos + 2);
                    s = s1 + s2;
                }
            }
            return s;
        }

        private string makeRemoveLetter(string s)
        {
            if (s.Length > 1)
            {
                // pos lies in 0..Length-2, so the last letter is never removed: for "Hund" pos 2
                // gives "Hud". Words of one letter stay unchanged.
                int pos = rnd.Next(s.Length - 1);
                string s1 = s.Substring(0, pos);
                string s2 = s.Substring(pos + 1);
                s = s1 + s2;
            }
            return s;
        }

        /// <summary>
        /// Checks a, then b, then c, each found after index 0, and replaces the first one found
        /// with either of the other two at even odds. Order matters when one spelling contains
        /// another: with "ß", "ss", "s", the word "Wasser" hits "ss" before "s" and becomes "Waßer"
        /// or "Waser".
        /// </summary>
        private string makeLetterTemplate(string s,string a, string b, string c)
        {
            if (s.IndexOf(a) > 0)
            {
                if (rnd.Next(2) == 0)
                {
                    s = replaceFirst(s, a, b);
                }
                else
                {
                    s = replaceFirst(s, a, c);
                }
            }
            else
                if (s.IndexOf(b) > 0)
                {
                    if (rnd.Next(2) == 0)
                    {
                        s = replaceFirst(s, b, a);
                    }
                    else
                    {
                        s = replaceFirst(s, b, c);
                    }
                }
                else
                    if (s.IndexOf(c) > 0)
                    {
                        if (rnd.Next(2) == 0)
                        {
                            s = replaceFirst(s, c, b);
                        }
                        else
                        {
                            s = replaceFirst(s, c, a);
                        }
                    }

            return s;
        }

        /// <summary>
        /// Works like makeLetterTemplate but with four spellings, and each one has two fixed swap
        /// targets: a goes to b or d, b to d or c, c to b or a, d to c or a.
        /// </summary>
        private string makeLetterTemplate4(string s, string a, string b, string c, string d)
        {
            if (s.IndexOf(a) > 0)
            {
                if (rnd.Next(2) == 0)
                {
                    s = replaceFirst(s, a, b);
                }
                else
                {
                    s = replaceFirst(s, a, d);
                }
            }
            else
                if (s.IndexOf(b) > 0)
                {
                    if (rnd.Next(2) == 0)
                    {
                        s = replaceFirst(s, b, d);
                    }
                    else
                    {
                        s = replaceFirst(s, b, c);
                    }
                }
                else
                    if (s.IndexOf(c) > 0)
                    {
                        if (rnd.Next(2) == 0)
                        {
                            s = replaceFirst(s, c, b);
                        }
                        else
                        {
                            s = replaceFirst(s, c, a);
                        }
                    }
                    else
                        if (s.IndexOf(d) > 0)
                        {
                            if (rnd.Next(2) == 0)
                            {
                                s = replaceFirst(s, d, c);
                            }
                            else
                            {
                                s = replaceFirst(s, d, a);
                            }
                        }
            return s;
        }

        private string makeSLetter(string s)
        {
            // "Straße" becomes "Strasse" or "Strase", and "Wasser" becomes "Waßer" or "Waser".
            return makeLetterTemplate(s, "ß", "ss", "s");
        }

        private string makeKLetter(string s)
        {
            // "Bäcker" has "ck" at index 2, so it becomes "Bägger" or "Bäker".
            return makeLetterTemplate(s, "gg", "ck", "k");
        }

        private string makeTLetter(string s)
        {
            return makeLetterTemplate(s, "tt", "dt", "d");
        }

        private string makeFLetter(string s)
        {
            // "ff" is checked before "f", so "Schiff" becomes "Schif" or "Schiv".
            return makeLetterTemplate4(s, "ff", "f", "pf", "v");
        }
        
        private string makeILetter(string s)
        {
            return makeLetterTemplate(s, "ih", "ie", "i");
        }

        private string makeZLetter(string s)
        {
            // "Katze" has "tz" at index 2, so it becomes "Katse" or "Kaze".
            return makeLetterTemplate(s, "tz", "ts", "z");
        }

        private string makeCHLetter(string s)
        {
            return makeLetterTemplate(s, "ch", "sch", "ck");
        }

        private string makeAULetter(string s)
        {
            return makeLetterTemplate(s, "au", "äu", "eu");
        }

        private string makeIGLetter(string s)
        {
            // "König" becomes "Könich" or "Könick".
            return makeLetterTemplate(s, "ig", "ich", "ick");
        }

        /// <summary>
        /// Returns true only when the drawn rule really changed the word, so the caller counts no
        /// mistake for a rule that found nothing to change. Only _words is updated here, not
        /// _wordlings or _errorText.
        /// </summary>
        private bool Change(int n)
        {
            bool ok = false;

            string s = _words[n];
            makeError me = (makeError)probabilityError.ElementAt(rnd.Next(probabilityError.Count()));
            s = me(s);

            if (!s.Equals(_words[n]))
            {
                _words[n] = s;
                ok = true;
            }
            return ok;
        }

        private void MakeErrors()
        {
            int errorsMade = 0;
            
            // With fewer words than ERRORS, the count starts higher so that the loop stops one
            // change short of the word count. With 4 words, errorsMade starts at 10 - 4 + 1 = 7
            // and the loop makes 3 changes. With 0 or 1 word, the loop does not run.
            if (ERRORS > _words.Count())
            {
                errorsMade = ERRORS - _words.Count()+1;
            }

            // The loop runs until enough changes succeed. Each round picks a random word, skips
            // words whose Wordling reports HasChanged, and retries when the drawn rule leaves the
            // word as it was.
            while (errorsMade < ERRORS)
            {
                int i = rnd.Next(_words.Count());
                if (!_wordlings.ElementAt(i).HasChanged() &&
                    Change(i))
                {
                    errorsMade++;
                    Wordling wl = _wordlings.ElementAt(i);
                    // The splice uses the stored position and the old word length, so SetText must
                    // come after it. "Straße" at position 4 becomes "Strasse": characters 4 to 9
                    // are replaced by 7 new characters.
                    _errorText = _errorText.Substring(0, wl.Pos()) +
                                 _words[i] +
                                 _errorText.Substring(wl.Pos() + wl.Text().Length);

                    if (_words[i].Length != wl.Text().Length)
                    {
                        // Later words move by the length difference, e.g. +1 for "Straße" to
                        // "Strasse". Positions of earlier words stay valid because they lie before
                        // the edit.
                        int d = _words[i].Length - wl.Text().Length;
                        for (int j = i + 1; j < _words.Count(); j++)
                        {
                            _wordlings.ElementAt(j).IncPos(d);
                        }
                    }
                    wl.SetText(_words[i]);
                }
                
            }
        }

        /// <summary>
        /// Public entry point. It returns the text with mistakes, keeps that text in _errorText and
        /// rebuilds the word state on each call.
        /// </summary>
        public string Produce(string s)
        {
            _errorText = s;
            PrepareWordlings(_errorText);
            MakeErrors();
            return _errorText;
        }
    }
}
