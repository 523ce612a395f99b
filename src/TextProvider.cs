/*
 * Loads practice texts from an XML file beside the program, collecting each distinct text type. It
 * then lets the user pick which types to use and chooses one matching text at random. The
 * constructor reads everything once. Prepare must run to pick a text, and the getters all read
 * that chosen index.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml;

namespace CorrectIt
{
    public class text
    {
        public string Content;
        public string Copyright;
        public string Header;
        public string TextType;
        public text()
        {
        }
    }

    public class TextProvider
    {
        private Collection<text> texts;
        private Collection<string> textTypes;
        /// <summary>
        /// Starts as the same collection object as textTypes, so every loaded type counts as
        /// selected until a dialog returns a selection.
        /// </summary>
        private Collection<string> selectedTextTypes;
        private int selectedText;
        private SelectionDialog sd;

        /// <summary>
        /// Set once after loading and not updated later.
        /// </summary>
        public int TextCount;
        private Random rnd = new Random();

        public TextProvider()
        {
            texts = new Collection<text>();
            textTypes = new Collection<string>();
            selectedTextTypes = textTypes;
            readTexts();
            TextCount = texts.Count;
        }

        /// <summary>
        /// Streams forward through the XML. An element named "text" starts a new object filled from
        /// its attributes, whose names are matched case-insensitively. The next text node completes
        /// that object, registers its type and adds it to the list.
        /// </summary>
        private void readTexts()
        {
            XmlTextReader textReader = null;
            try
            {
                textReader = new XmlTextReader("Texte.xml");
                // A null resolver stops the reader from resolving external resources such as DTDs.
                textReader.XmlResolver = null;
                text t = new text();
                while (textReader.Read())
                {
                    switch (textReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Read elements

                            if (textReader.Name.Equals("text"))
                            {
                                t = new text();
                                // Defaults apply when the element lacks the matching attribute.
                                t.TextType = "-";
                                t.Header = "";
                                t.Content = "";

                                // read the attributes of the current node
                                while (textReader.MoveToNextAttribute())
                                {
                                    if (textReader.Name.ToLower().Equals("header"))
                                    {
                                        t.Header = textReader.Value;
                                    }
                                    else
                                        if (textReader.Name.ToLower().Equals("type"))
                                        {
                                            t.TextType = textReader.Value;
                                        }
                                        else
                                            if (textReader.Name.ToLower().Equals("copyright"))
                                            {
                                                t.Copyright = textReader.Value;
                                            }
                                }
                            }
                            break;

                        case XmlNodeType.Text:
                            // The text node belongs to the most recently opened text element. Each
                            // new type is added to textTypes once.
                            t.Content = clean(textReader.Value);
                            if (!textTypes.Contains(t.TextType))
                            {
                                textTypes.Add(t.TextType);
                            }
                            texts.Add(t);
                            break;

                        case XmlNodeType.Attribute:
                            // Read Attributes
                            break;

                        case XmlNodeType.EndElement:
                            // read end element
                            break;
                    }
                }
            }
            catch 
            {
                // Any failure while opening or reading the file lands here and shows an error
                // dialog. Texts read before the failure stay loaded.
                MessageBox.Show("Leider wurde die Datei mit den Übungstexten nicht gefunden.\n\nDie Datei Texte.xml muss im gleichen Verzeichnis sein wie die Programmdatei!", "Fehler bei der Installation", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                if (textReader != null)
                {
                    textReader.Close();
                }
            }
        }


        /// <summary>
        /// Turns Windows line breaks into spaces, then shrinks runs of spaces with three halving
        /// passes and drops one leading space. For example, eight spaces become four, then two,
        /// then one, while runs of nine or more keep extra spaces.
        /// </summary>
        private string clean(string s)
        {
            s = s.Replace("\r\n", " ");
            s = s.Replace("  ", " ");
            s = s.Replace("  ", " ");
            s = s.Replace("  ", " ");
            if (s[0].Equals(' '))
            {
                s = s.Substring(1);
            }
            return s;
        }

        /// <summary>
        /// Shows the selection dialog with the current selection and keeps that selection if the
        /// dialog returns null. It then draws random indexes until one has a selected type.
        /// </summary>
        public void Prepare()
        {
            sd = new SelectionDialog();
            sd.InitDialog("Welche Texte sollen verwendet werden?", textTypes, selectedTextTypes);
            sd.ShowDialog();
            if (sd.SelectionResult() != null)
            {
                selectedTextTypes = sd.SelectionResult();
            }

            selectedText = -1;
            while (selectedText == -1)
            {
                selectedText = rnd.Next(texts.Count);
                if (selectedTextTypes != null)
                {
                    if (!selectedTextTypes.Contains(texts.ElementAt(selectedText).TextType))
                    {
                        selectedText = -1;
                    }
                }
            }
            sd.Close();
        }

        /// <summary>
        /// Returns data of the text chosen by the last Prepare; before any Prepare, selectedText is
        /// 0.
        /// </summary>
        public string GetHeader()
        {
            return texts.ElementAt(selectedText).Header;
        }

        public string GetCopyright()
        {
            return "Text: " + texts.ElementAt(selectedText).Copyright;
        }

        public string GetText()
        {
            return texts.ElementAt(selectedText).Content;
        }
    }
}
