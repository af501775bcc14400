using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using BelroNex.Pcl.Translate.Core;

namespace BelroNex.Pcl.Translate
{
	/// <summary>
	/// Reads the texts that the assembly named generalNamespace embeds as
	/// "{generalNamespace}.Texts.{language}.json", a JSON object of key and text. A code such as
	/// "fr-BE" is looked up whole, then as "fr"; with fallbackToEnglish, English answers the keys
	/// that the language lacks.
	/// </summary>
	public class TextProviderBuilder
	{
		const string English = "en";

		public ITextProvider TextProvider { get; }

		public TextProviderBuilder(string generalNamespace, string languageCode, bool fallbackToEnglish)
		{
			var assembly = Assembly.Load(new AssemblyName(generalNamespace));
			var codes = new List<string>();
			if (!string.IsNullOrEmpty(languageCode))
			{
				codes.Add(languageCode);
				var dash = languageCode.IndexOf('-');
				if (dash > 0)
					codes.Add(languageCode.Substring(0, dash));
			}
			if (fallbackToEnglish)
				codes.Add(English);

			var texts = new List<IDictionary<string, string>>();
			foreach (var code in codes)
			{
				using (var stream = assembly.GetManifestResourceStream($"{generalNamespace}.Texts.{code}.json"))
				{
					if (stream != null)
						texts.Add(JsonSerializer.Deserialize<Dictionary<string, string>>(stream));
				}
			}
			TextProvider = new TextProvider(texts);
		}
	}
}
