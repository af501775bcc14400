namespace Fentenex.Quavodor.Core.Model
{
	using System;
	using PropertyChanged;
	using SQLite;

	/// <summary>
	/// A folder of snapshots; its Id also names the folder that holds the snapshot files.
	/// </summary>
	[AddINotifyPropertyChangedInterface]
	public class Deck : BaseModel
	{
		public string Name { get; set; }

		/// <summary>
		/// Null means the deck is shared by every user.
		/// </summary>
		public string UserId { get; set; }

		/// <summary>
		/// Stored as an OLE Automation date.
		/// </summary>
		public double DeckCreatedAtDouble { get; set; }

		[Ignore]
		public DateTime DeckCreatedAt
		{
			get => DateTime.FromOADate(DeckCreatedAtDouble);
			set => DeckCreatedAtDouble = value.ToOADate();
		}

		/// <summary>
		/// Number of snapshots, filled in by the lists that show it.
		/// </summary>
		[Ignore]
		public long Count { get; set; }

		/// <summary>
		/// First snapshot, shown as the cover.
		/// </summary>
		[Ignore]
		public Snapshot Snapshot { get; set; }

		/// <summary>
		/// Decks are the same deck when their Ids match, whichever query loaded them.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is Deck deck && (ReferenceEquals(this, deck) || (Id != null && Id == deck.Id));
		}

		public override int GetHashCode()
		{
			return Id?.GetHashCode() ?? 0;
		}
	}
}
