namespace Fentenex.Quavodor.Core.Model
{
	using System;
	using PropertyChanged;
	using SQLite;

	/// <summary>
	/// A numbered note pinned on a snapshot; with a due date it is also a to-do.
	/// </summary>
	[AddINotifyPropertyChangedInterface]
	public class Annotation : BaseModel
	{
		public string SnapshotId { get; set; }

		public int Number { get; set; }

		public string Content { get; set; }

		/// <summary>
		/// Pin colour in the "#aarrggbb" form.
		/// </summary>
		public string ArgbColor { get; set; }

		/// <summary>
		/// Pin centre in units of ReferenceWidth and ReferenceHeight.
		/// </summary>
		public int X { get; set; }

		public int Y { get; set; }

		public int ReferenceWidth { get; set; }

		public int ReferenceHeight { get; set; }

		/// <summary>
		/// Stored as an OLE Automation date; null when the note has no due date.
		/// </summary>
		public double? DueDateDouble { get; set; }

		[Ignore]
		public DateTime? DueDate
		{
			get => DueDateDouble.HasValue ? DateTime.FromOADate(DueDateDouble.Value) : (DateTime?)null;
			set => DueDateDouble = value?.ToOADate();
		}

		public bool Checked { get; set; }

		/// <summary>
		/// The snapshot the note is on, filled in by the to-do list.
		/// </summary>
		[Ignore]
		public Snapshot Snapshot { get; set; }
	}
}
