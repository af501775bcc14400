/*
 * One-method contract that passes a bool to DidAppear.
 */
namespace Fentenex.Quavodor.Core.ViewModels.Interfaces
{
	public interface IAppearance
    {
        void DidAppear(bool didAppear);
	}
}
