/*
 * Plain holder for an undo entry's string id, integer type code and content.
 */
namespace Fentenex.Quavodor.Core.Model
{
	using System;

	public class Undo
	{
		public string Id { get; set; }

		public int Type { get; set; }

		public string Content { get; set; }

		public Undo()
		{
		}
	}
}
