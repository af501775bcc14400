using Fentenex.Quavodor.Core.Services.Interfaces;

namespace Fentenex.Quavodor.Core
{
    /// <summary>
    /// Carries the annotation id to a detail page.
    /// </summary>
    public class TodoDetailViewModelParameter
    {
        public string AnnotationId { get; set; }
    }
}
