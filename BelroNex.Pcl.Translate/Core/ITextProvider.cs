namespace BelroNex.Pcl.Translate.Core
{
	/// <summary>
	/// Texts of one language by key; null when the key has no text.
	/// </summary>
	public interface ITextProvider
	{
		string GetText(string key);
	}
}
