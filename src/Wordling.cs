/*
 * Holds one word with its character position in the text. SetText replaces the word and marks it
 * as changed, while IncPos shifts the position.
 */
namespace CorrectIt
{
    public class Wordling
    {
        private string _text = "";
        private int _textpos = 0;
        private bool _hasChanged;

        public Wordling(int pos, string s)
        {
            _textpos = pos;
            _text = s;
            _hasChanged = false;
        }

        public void SetText(string s)
        {
            _text = s;
            _hasChanged = true;
        }

        public string Text()
        {
            return _text;
        }

        public int Pos()
        {
            return _textpos;
        }

        /// <summary>
        /// Adds d to the position; a negative d moves it back.
        /// </summary>
        public void IncPos(int d)
        {
            _textpos += d;
        }

        public bool HasChanged()
        {
            return _hasChanged;
        }
    }
}
