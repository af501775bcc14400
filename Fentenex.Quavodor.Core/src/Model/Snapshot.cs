/*
 * Persisted page columns sit beside [Ignore] members for screen state and file paths, which
 * sqlite-net does not store. The three path properties all build their paths through FilePath.
 */
namespace Fentenex.Quavodor.Core.Model
{
	using System;
	using System.IO;
	using System.Windows.Input;
	using MvvmCross;
	using PropertyChanged;
	using SQLite;

	/// <summary>
	/// One page of a deck. Its files are "{Id}-Image.jpg", "-Annotation.jpg",
	/// "-WithoutAnnotation.jpg" and "-Thumbnail.jpg" in the deck's folder.
	/// </summary>
	[AddINotifyPropertyChangedInterface]
	public class Snapshot : BaseModel
	{
		public string DeckId { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// Position in the deck.
		/// </summary>
		public int Index { get; set; }

		public string FileName { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }

		/// <summary>
		/// Stored as an OLE Automation date.
		/// </summary>
		public double SnapshotTakenAtDouble { get; set; }

		[Ignore]
		public DateTime SnapshotTakenAt
		{
			get => DateTime.FromOADate(SnapshotTakenAtDouble);
			set => SnapshotTakenAtDouble = value.ToOADate();
		}

		public bool IsUpdated { get; set; }

		public bool HasScribles { get; set; }

		public bool HasNotes { get; set; }

		public bool HasTodos { get; set; }

		/// <summary>
		/// To-dos alone do not count; HasTodos is left out.
		/// </summary>
		[Ignore]
		public bool HasAnnotations => HasScribles || HasNotes;

		[Ignore]
		public string NewName { get; set; }

		[Ignore]
		public bool IsSelected { get; set; }

		[Ignore]
		public ICommand EditSnapshotCommand { get; set; }

		[Ignore]
		public ICommand ShowGalleryCommand { get; set; }

		[Ignore]
		public string ImagePath => FilePath("-Image.jpg");

		[Ignore]
		public string AnnotationImagePath => FilePath("-Annotation.jpg");

		[Ignore]
		public string ThumbImagePath => FilePath("-Thumbnail.jpg");

		/// <summary>
		/// For root "/r", DeckId "d1" and Id "s1", "-Image.jpg" gives "/r/d1/s1-Image.jpg"; a null
		/// DeckId becomes an empty part, giving "/r/s1-Image.jpg".
		/// </summary>
		string FilePath(string suffix)
		{
			// Resolved on every read and not cached, so IFileService must be registered in the IoC
			// container before any path property is read.
			var root = Mvx.IoCProvider.Resolve<IFileService>().RootFolder.Path;
			return Path.Combine(root, DeckId ?? string.Empty, Id + suffix);
		}
	}
}
