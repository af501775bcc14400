namespace Fentenex.Quavodor.Core.Model
{
	using SQLite;

	/// <summary>
	/// Every stored row is keyed by a Guid string; BaseRepository fills an empty Id on insert.
	/// </summary>
	public class BaseModel
	{
		[PrimaryKey]
		public string Id { get; set; }
	}
}
