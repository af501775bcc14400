/*
 * Tag kinds; Presenter is 0, so an unset TagType reads as Presenter.
 */
namespace Fentenex.Quavodor.Core.Repositories
{
	public enum TagType
	{
        Presenter = 0,
		Location = 1,
		Tag = 2
	}
}
