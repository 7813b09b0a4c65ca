using System;
using System.IO;
using JALTELIO.API.Doc.DocText;
using Xunit;

namespace Security.Tests
{
    public class TextExtractionTests
    {
        private readonly string _folder = TestFiles.NewFolder();

        private string In(string name)
        {
            return Path.Combine(_folder, name);
        }

        [Fact]
        public void ReadsEveryPageOfAPdf()
        {
            string text = TextExt.GetPureText(DocFiles.Pdf(In("two.pdf"), "First page text", "Second page text"));
            Assert.Contains("First page text", text);
            Assert.True(text.IndexOf("First page text") < text.IndexOf("Second page text"));
        }

        [Fact]
        public void ReadsWordParagraphsOneALine()
        {
            string text = TextExt.GetPureText(DocFiles.Docx(In("a.docx"), "Hello Word", "Second paragraph"));
            Assert.Equal(new[] { "Hello Word", "Second paragraph" }, text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Theory]
        [InlineData("memo.rtf")]
        [InlineData("memo.odt")]
        [InlineData("memo.epub")]
        public void ReadsRtfOpenDocumentAndEpubParagraphsInOrder(string name)
        {
            string text = TextExt.GetPureText(DocFiles.WordText(In(name), "Memo heading", "Caf\u00e9 au lait"));
            Assert.Equal(new[] { "Memo heading", "Caf\u00e9 au lait" }, text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void ReadsEveryExcelCell()
        {
            string text = TextExt.GetPureText(DocFiles.Xlsx(In("a.xlsx"), new object[] { "Name", "Count" }, new object[] { "apples", 42 }));
            Assert.Equal("Name\r\nCount\r\napples\r\n42\r\n".Replace("\r\n", Environment.NewLine), text);
        }

        [Fact]
        public void ReadsCsvCells()
        {
            File.WriteAllText(In("a.csv"), "city,people\nParis,2100000\n");
            string text = TextExt.GetPureText(In("a.csv"));
            Assert.Contains("Paris", text);
            Assert.Contains("2100000", text);
            Assert.True(text.IndexOf("people") < text.IndexOf("Paris"));
        }

        [Fact]
        public void ReadsSlidesInOrder()
        {
            string text = TextExt.GetPureText(DocFiles.Pptx(In("a.pptx"), new[] { "Slide one title", "bullet" }, new[] { "Slide two title" }));
            Assert.Equal(new[] { "Slide one title", "bullet", "Slide two title", "" }, text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void DetectsTheTypeFromContentAndHonoursTheRequestedExtension()
        {
            DocFiles.Docx(In("doc.docx"), "Found by its content");
            File.Move(In("doc.docx"), In("doc.bin"));
            Assert.Contains("Found by its content", TextExt.GetPureText(In("doc.bin")));

            DocFiles.Xlsx(In("book.xlsx"), new object[] { "requested wins" });
            File.Move(In("book.xlsx"), In("book.txt"));
            Assert.Contains("requested wins", TextExt.GetPureText(In("book.txt"), "xlsx"));
        }

        [Fact]
        public void RefusesPlainText()
        {
            File.WriteAllText(In("notes.txt"), "just text");
            Assert.Equal("unsupported file type:.txt", Assert.Throws<Exception>(() => TextExt.GetPureText(In("notes.txt"))).Message);
        }
    }
}
