/*
 * Passes each lookup to the ITextProvider given at construction; the args overload fills the
 * placeholders with string.Format, returning null when the key has no text.
 */
using BelroNex.Pcl.Translate.Core;

namespace BelroNex.Pcl.Translate
{
	public class LanguageBinder : ILanguageBinder
	{
		readonly ITextProvider _textProvider;

		public LanguageBinder(ITextProvider textProvider)
		{
			_textProvider = textProvider;
		}

		public string GetText(string key)
		{
			return _textProvider.GetText(key);
		}

		public string GetText(string key, params object[] args)
		{
			var text = _textProvider.GetText(key);
			return text == null ? null : string.Format(text, args);
		}
	}
}
