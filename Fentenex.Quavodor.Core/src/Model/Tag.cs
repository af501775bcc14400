/*
 * Tag row stored through SQLite-net, with equality based on content. Two tags are equal whenever
 * Content matches, whatever their TagId, Type or RelationId, and the hash depends on Content
 * alone, so hash sets and dictionaries agree with that equality.
 */
namespace Fentenex.Quavodor.Core.Model
{
	using SQLite;
	using System;
	using PropertyChanged;
	using Fentenex.Quavodor.Core.Repositories;

	[AddINotifyPropertyChangedInterface]
	public class Tag : BaseModel
	{
		/// <summary>
		/// Ignore keeps RelationId and IsAddTag out of the SQLite table, so they exist only in
		/// memory.
		/// </summary>
		[Ignore]
		public string RelationId { get; set; }

		public string TagId { get; set; }

		public TagType Type { get; set; }

		public string Content { get; set; }

		[Ignore]
		public bool IsAddTag { get; private set; } = false;

		public Tag()
		{

		}

		public Tag(string relationId, TagType type, string text)
		{
			this.RelationId = relationId;
			// Each constructor with parameters makes a fresh GUID string, so two tags built with
			// the same text get different TagIds yet still compare equal.
			this.TagId = Guid.NewGuid().ToString();
			this.Type = type;
			this.Content = text;
		}

		public Tag(TagType type, string text)
		{
			this.TagId = Guid.NewGuid().ToString();
			this.Type = type;
			this.Content = text;
		}

		public Tag(TagType type, string text, bool isAddTag)
			: this(type, text)
		{
			this.IsAddTag = isAddTag;
		}

		public static bool operator == (Tag e1, Tag e2)
		{
			if (ReferenceEquals(e1, e2))
			{
				return true;
			}

			// Exactly one side is null here, because two nulls were already caught as the same
			// reference.
			if (ReferenceEquals(e1, null) || ReferenceEquals(e2, null))
			{
				return false;
			}

			return e1.Content == e2.Content;
		}

		public static bool operator != (Tag e1, Tag e2)
		{
			return !(e1 == e2);
		}

		public override bool Equals(object obj)
		{
			return obj is Tag && ((Tag)obj).Content == this.Content;
		}

		public override int GetHashCode()
		{
			// A null Content hashes to 0, which is consistent with Equals treating two null
			// contents as equal.
			return (Content?.GetHashCode() ?? 0) * 17;
		}

		public override string ToString()
		{
			return $"[Tag: RelationId={RelationId}, TagId={TagId}, Type={Type}, Content={Content}]";
		}
	}
}
