/*
 * Asks a question with one check box per option and returns the ticked option labels. InitDialog
 * must run before the dialog is shown; it fills the panel and ticks the options listed in
 * selected. The OK button hides the dialog only when at least one box is ticked, so the caller can
 * then read SelectionResult. An empty choice shows a message, leaves the dialog open and keeps the
 * result null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

namespace CorrectIt
{
    /// <summary>
    /// Interaktionslogik für SelectionDialog.xaml
    /// </summary>
    public partial class SelectionDialog : System.Windows.Window
    {
        private Collection<string> selectionResult;

        public SelectionDialog()
            : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns null until OK has been pressed with at least one box ticked.
        /// </summary>
        public Collection<string> SelectionResult()
        {
            return selectionResult;
        }

        public void InitDialog(string question, Collection<string> options, Collection<string> selected)
        {
            this.QuestionText.Text = question;
            CheckBoxesPanel.Children.Clear();
            foreach (string opt in options)
            {
                var cb = new System.Windows.Controls.CheckBox();
                cb.Content = opt;
                // Matching uses the exact option strings, so an entry in selected that is not
                // among the options is ignored.
                if (selected.Contains(opt))
                {
                    cb.IsChecked = true;
                }
                CheckBoxesPanel.Children.Add(cb);
            }
        }

        private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            selectionResult = new Collection<string>();
            // Every child is cast to CheckBox, which holds because InitDialog adds only check
            // boxes to the panel.
            foreach (System.Windows.Controls.CheckBox cb in CheckBoxesPanel.Children)
            {
                if (cb.IsChecked == true)
                {
                    selectionResult.Add(cb.Content.ToString());
                }
            }
            if (selectionResult.Count > 0)
            {
                Hide();
            }
            else
            {
                selectionResult = null;
                MessageBox.Show("Bitte eine Auswahl treffen...\n\nOhne geht es nicht!", "Hups...", MessageBoxButton.OK,MessageBoxImage.Hand);
            }
        }
    }

}
