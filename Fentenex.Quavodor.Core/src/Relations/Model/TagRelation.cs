namespace Fentenex.Quavodor.Core.Relations.Model
{
	using Fentenex.Quavodor.Core.Model;
	using Fentenex.Quavodor.Core.Repositories;

	/// <summary>
	/// Links a tag (TagID is Tag.TagId) to the deck or snapshot whose Id is RelationID.
	/// </summary>
	public class TagRelation : BaseModel
	{
		public string TagID { get; set; }

		public string RelationID { get; set; }

		public TagType TagType { get; set; }
	}
}
