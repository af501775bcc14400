/*
 * Annotation screen modes, normal or one of two popups; Normal is 0.
 */
namespace Fentenex.Quavodor.Core.ViewModels
{
	public enum AnnotationScreenStateEnum
	{
		Normal = 0,
		EditAnnotationPopup = 1,
		AnnotationDetailPopup = 2
	}
}
