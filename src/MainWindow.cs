/*
 * Runs the error-finding game in a window. A new game takes a text and header from TextProvider,
 * shows ErrorProducer's version with mistakes in the editable ErrorText, and keeps the correct
 * words in _original. The Ready button counts the words that still differ. The Give up button
 * marks those words with red rectangles on ErrorCanvas. Both buttons end through GameEnded, which
 * swaps the buttons, and saveGameStatsToFile, which appends a line to correctit.dat. CountErrors
 * fills ErrorCount and Errors, and only the Give up path builds wordlings, which the marking and
 * the saved word list read.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CorrectIt
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        private int ErrorCount;
        private string[] _original;
        private string[] _input;
        /// <summary>
        /// Indexes into _input, and so into wordlings, of words that differ from _original.
        /// </summary>
        private Collection<int> Errors;
        private Collection<Wordling> wordlings;
        private TextProvider tp;
        private ErrorProducer er;
        private string endMode = "";

        public MainWindow()
        {
            InitializeComponent();
            tp = new TextProvider();
            if (tp.TextCount < 1)
            {
                // With no texts available, the window closes right after it is built.
                this.Close();
            }
            er = new ErrorProducer();
            ErrorText.Focusable = false;
            HeaderText.Text = "Herzlich Willkommen!";
            ErrorText.Text = "Mit diesem kleinen Spiel kannst Du üben, Fehler in Texten zu finden und zu verbessern...\n\nDie Texte stammen unter anderem von:\n- www.klassenarbeiten.de\n- www.gutenberg.org\n\nEs stehen " + tp.TextCount.ToString() + " Texte zur Verfügung.\n\n\n\nViel Spaß und gutes Üben!";
        }

        private void PrepareNewGame()
        {
            ErrorCanvas.Children.Clear();
            tp.Prepare();
            er.Prepare();
            HeaderText.Text = tp.GetHeader();
            CopyrightText.Text = tp.GetCopyright();
            ErrorText.Text = er.Produce(tp.GetText());
            ErrorText.Focusable = true;

            // The correct word list comes from the unchanged text, split the same way as the
            // player's text in CountErrors.
            _original = TextSplitter.Split(tp.GetText());
        }

        private void ErrorText_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void CountErrors()
        {
            // The player's text is compared word by word. If the player joins or splits words,
            // later words shift and count as errors. A word missing at the end of _input counts
            // as an error too, but has no index in _input to mark.
            _input = TextSplitter.Split(ErrorText.Text);
            ErrorCount = 0;
            Errors = new Collection<int>();

            for (int i = 0; i < _original.Count(); i++)
            {
                // The loop runs over _original only, so extra words the player added at the end
                // are not counted.
                if (i >= _input.Count())
                {
                    ErrorCount++;
                }
                else if (!_original[i].Equals(_input[i]))
                {
                    ErrorCount++;
                    Errors.Add(i);
                }
            }
        }
        
        private void ReadyButton_Click(object sender, RoutedEventArgs e)
        {
            endMode = "Fertig";
            CountErrors();

            if (ErrorCount > 0)
            {
                MessageBox.Show("Oh... Du hast noch "+ErrorCount.ToString()+" Fehler übersehen!", "Schade!", MessageBoxButton.OK,MessageBoxImage.Hand);
            }
            else
            {
                ErrorText.Focusable = false;
                Welldone();
                GameEnded();
                // This path runs only with ErrorCount 0, so saveGameStatsToFile writes no word
                // list and does not read wordlings.
                saveGameStatsToFile();
            }
        }

        private void Welldone()
        {
            MessageBox.Show("Du hast alle Fehler gefunden!","Prima!", MessageBoxButton.OK,MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Maps each word of the player's text to its character offset in ErrorText, searching on
        /// from the previous match so repeated words keep their order. It needs _input from
        /// CountErrors, so it runs after it.
        /// </summary>
        private void PrepareWordlings()
        {
            int lastpos = 0;
            wordlings = new Collection<Wordling>();
            foreach (string word in _input)
            {
                int pos = ErrorText.Text.IndexOf(word, lastpos);
                if (pos > -1)
                {
                    Wordling wl = new Wordling(pos, word);
                    wordlings.Add(wl);
                    lastpos = pos + word.Length;
                }
                else
                {
                    throw (new InvalidOperationException());
                }
            }
        }

        private void GiveUpButton_Click(object sender, RoutedEventArgs e)
        {
            endMode = "Aufgeben";
            ErrorText.Focusable = false;
            ErrorCanvas.Children.Clear();
            CountErrors();
            PrepareWordlings();

            if (ErrorCount > 0)
            {
                foreach (int errorIndex in Errors)
                {
                    // errorIndex points into _input, and wordlings was built from _input, so both
                    // refer to the same word of the edited text.
                    int pos = wordlings.ElementAt(errorIndex).Pos();
                    Rect r1 = ErrorText.GetRectFromCharacterIndex(pos, false);
                    // The rectangle spans from the leading edge of the word's first character to
                    // the trailing edge of its last character, and is as high as the first
                    // character's line.
                    Rect r2 = ErrorText.GetRectFromCharacterIndex(pos + wordlings.ElementAt(errorIndex).Text().Length - 1, true);
                    Rectangle r = new Rectangle();
                    r.Width = r2.Left - r1.Left + r1.Width;
                    r.Height = r1.Height;
                    r.Fill = new SolidColorBrush(Colors.Red);
                    r.Opacity = 0.5;

                    Canvas.SetLeft(r, r1.Left);
                    Canvas.SetTop(r, r1.Top);
                    ErrorCanvas.Children.Add(r);
                }
            }
            else
            {
                Welldone();
            }
            GameEnded();
            saveGameStatsToFile();
        }

        private void GameEnded()
        {
            ReadyButton.Visibility = System.Windows.Visibility.Hidden;
            GiveUpButton.Visibility = System.Windows.Visibility.Hidden;
            NewGameButton.Visibility = System.Windows.Visibility.Visible;
        }

        private void NewGameButton_Click(object sender, RoutedEventArgs e)
        {
            PrepareNewGame();
            ErrorText.Focusable = true;
            ReadyButton.Visibility = System.Windows.Visibility.Visible;
            GiveUpButton.Visibility = System.Windows.Visibility.Visible;
            NewGameButton.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Each line holds the time, the end mode, the error count, the text header and the
        /// player's wrong words as typed, separated by semicolons, with the wrong words separated
        /// by commas.
        /// </summary>
        private void saveGameStatsToFile()
        {
            string errorString = "";
            if (ErrorCount > 0)
            {
                foreach (int errorIndex in Errors)
                {
                    errorString = errorString + "," + wordlings.ElementAt(errorIndex).Text();
                }
                if (errorString.StartsWith(","))
                {
                    // Each word is added with a leading comma, so the first comma is removed:
                    // ",Hnud,Baum" becomes "Hnud,Baum".
                    errorString = errorString.Substring(1);
                }

            }

            try
            {
                StreamWriter sw = File.AppendText("correctit.dat");
                sw.WriteLine(DateTime.Now.ToString() + ";" + endMode + ";" + ErrorCount.ToString() + ";" + tp.GetHeader() + ";" + errorString);
                sw.Flush();
                sw.Close();
            }
            catch (FileNotFoundException)
            {
                StreamWriter fileIO;
                try
                {
                    fileIO = new StreamWriter("correctit.dat");
                    fileIO.WriteLine(DateTime.Now.ToString() + ";" + endMode + ";" + ErrorCount.ToString() + ";" + tp.GetHeader() + ";" + errorString);
                    fileIO.Flush();
                    fileIO.Close();
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Ends the whole application, even if other windows are still open or hidden.
            Application.Current.Shutdown();
        }

    }
}
