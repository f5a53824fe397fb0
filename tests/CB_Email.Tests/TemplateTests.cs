using System;
using System.IO;
using GALRANIA.Common;
using Xunit;

namespace CB_Email.Tests
{
    /// <summary>
    /// The template rules that no caller reaches on its own, and the temp folder.
    /// </summary>
    public class TemplateTests
    {
        [Fact]
        public void EveryElementEvaluatesAndTheShownTextComesBack()
        {
            var shown = "\"<IndexValue2>\" <BatchName> #<DocumentNumber>/<PageCount> <InputFileName> <ExportDate> <ExportTime> <CurrentDate> <CurrentTime> <IndexValue3>";
            // Normalize quotes literal text, doubles a quote inside it, and leaves elements bare.
            // A shown "<IndexValue2>" becomes """"<IndexValue2>""".
            var template = EvaluateSubject.Instance.Normalize(shown);

            Assert.Equal("\"\"\"\"<IndexValue2>\"\"\" \"<BatchName>\" #\"<DocumentNumber>\"/\"<PageCount>\" \"<InputFileName>\" \"<ExportDate>\" \"<ExportTime>\" \"<CurrentDate>\" \"<CurrentTime>\" \"<IndexValue3>", template);
            Assert.Equal(shown, EvaluateSubject.Instance.Localize(template));
            // Index values count from 1, so <IndexValue2> is "B". <IndexValue3> has no value and
            // stays as written. Dates come out as 2026-01-02 and times as 03-04-05.
            Assert.Equal("\"B\" Batch7 #12/3 scan.tif 2026-01-02 03-04-05 2026-12-31 23-59-58 <IndexValue3>",
                EvaluateSubject.Instance.Evaluate(template, "Batch7", new DateTime(2026, 1, 2, 3, 4, 5), 12, 3, new DateTime(2026, 12, 31, 23, 59, 58), new[] { "A", "B" }, "scan.tif"));
        }

        [Fact]
        public void InvalidTemplatesThrow()
        {
            Assert.Throws<FormatException>(() => EvaluateFileName.Instance.Normalize("Invoice <Unknown>"));
            Assert.Throws<FormatException>(() => EvaluateFileName.Instance.Normalize("Invoice <IndexValue1"));
            // Index values start at 1.
            Assert.Throws<FormatException>(() => EvaluateFileName.Instance.Normalize("<IndexValue0>"));
            // Evaluate takes a normalized template: an unclosed quote or bare text throws.
            Assert.Throws<FormatException>(() => EvaluateFileName.Instance.Evaluate("\"open", "", DateTime.Now, 1, 1, DateTime.Now, new string[0], ""));
            Assert.Throws<FormatException>(() => EvaluateFileName.Instance.Evaluate("plain", "", DateTime.Now, 1, 1, DateTime.Now, new string[0], ""));
        }

        [Fact]
        public void TempDirectoryCloseLeavesNothing()
        {
            TempDirectory.Open("TemplateTests", 869999999);
            var file = TempDirectory.NewFileName(".txt");
            File.WriteAllText(file, "x");
            File.WriteAllText(TempDirectory.NewShortFileName(".txt"), "y");

            TempDirectory.Close();

            // Close removes the folder together with every file made in it.
            Assert.False(Directory.Exists(Path.GetDirectoryName(file)));
        }
    }
}
