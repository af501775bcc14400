/*
 * Checks that Extensions.DetectCJKFont picks the Korean, Japanese or simplified Chinese font for
 * text in each of those scripts, and Unknown for Latin text.
 */
using PDFjet.NET;
using Xunit;

namespace Quavodor.Tests
{
	public class PdfExtensionsTests
	{
		[Theory]
		[InlineData("안녕하세요 세계", Extensions.ECJKFont.Korean)]
		[InlineData("こんにちは世界", Extensions.ECJKFont.Japanese)]
		[InlineData("你好世界", Extensions.ECJKFont.ChineseSimplified)]
		[InlineData("Hello world", Extensions.ECJKFont.Unknown)]
		public void DetectsTheScriptWithMostCharacters(string text, Extensions.ECJKFont expected)
		{
			Assert.Equal(expected, Extensions.DetectCJKFont(text));
		}
	}
}
