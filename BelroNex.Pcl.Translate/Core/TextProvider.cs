using System.Collections.Generic;

namespace BelroNex.Pcl.Translate.Core
{
	/// <summary>
	/// Looks a key up in the language's texts first, then in the fallback texts.
	/// </summary>
	public class TextProvider : ITextProvider
	{
		readonly IReadOnlyList<IDictionary<string, string>> _texts;

		public TextProvider(IReadOnlyList<IDictionary<string, string>> textsInLookupOrder)
		{
			_texts = textsInLookupOrder;
		}

		public string GetText(string key)
		{
			foreach (var texts in _texts)
			{
				if (texts.TryGetValue(key, out var text))
					return text;
			}
			return null;
		}
	}
}
