/*
 * Produces mistakes in fixed texts and splits both the original and the result with TextSplitter,
 * so the checks stay independent of the random choice of words and mistakes.
 */
using System.Linq;
using CorrectIt;
using Xunit;

namespace CorrectIt.Tests
{
    /// <summary>
    /// A round as MainWindow joins it: ErrorProducer.Produce puts the mistakes into the text, and
    /// CountErrors compares the words of both texts, split by TextSplitter, by index.
    /// </summary>
    public class RoundTests
    {
        private static int ChangedWords(string[] original, string[] produced)
        {
            // Counts the indices whose words differ, walking the original's length, so produced
            // must have at least as many words.
            return Enumerable.Range(0, original.Length).Count(i => !original[i].Equals(produced[i]));
        }

        [Fact]
        public void NewRoundKeepsTheWordsAndChangesTenOfThem()
        {
            string text = "Am Morgen fuhr die Klasse mit dem Bus an den Fluss. Dort gab es viel zu sehen, " +
                          "und alle waren froh!\r\nAm Abend kamen sie müde nach Hause.";

            string[] original = TextSplitter.Split(text);
            string[] produced = TextSplitter.Split(new ErrorProducer().Produce(text));

            Assert.Equal(28, original.Length);
            Assert.Equal(original.Length, produced.Length);
            // With 28 words, more than ERRORS, MakeErrors starts counting at 0. It never picks a
            // changed word twice, so exactly 10 words differ.
            Assert.Equal(10, ChangedWords(original, produced));
        }

        [Fact]
        public void ShortTextGetsOneMistakeFewerThanItHasWords()
        {
            string text = "Der Hund bellt laut.";

            string[] original = TextSplitter.Split(text);
            string[] produced = TextSplitter.Split(new ErrorProducer().Produce(text));

            Assert.Equal(4, produced.Length);
            // With 4 words the count starts at 10-4+1=7, so 3 distinct words change.
            Assert.Equal(3, ChangedWords(original, produced));
        }
    }
}
