/*
 * Search scopes; SearchAll is 0, so it is the default value.
 */
namespace Fentenex.Quavodor.Core.Repositories.Interface
{
    public enum SearchCategory
    {
        SearchAll = 0,
        SearchAnnotations = 1,
        SearchTags = 2,
        SearchTitles = 3
    }
}
