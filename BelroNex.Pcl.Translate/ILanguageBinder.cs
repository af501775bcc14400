namespace BelroNex.Pcl.Translate
{
	/// <summary>
	/// Texts by key for the chosen language; null or empty when there is none.
	/// </summary>
	public interface ILanguageBinder
	{
		string GetText(string key);

		/// <summary>
		/// The text with its {0}, {1}... placeholders filled from args.
		/// </summary>
		string GetText(string key, params object[] args);
	}
}
