/*
 * A view model with no state, commands or setup of its own.
 */
using MvvmCross.ViewModels;

namespace Fentenex.Quavodor.Core.ViewModels
{
    public class DroidMainViewModel: MvxViewModel
    {
        public DroidMainViewModel()
        {
        }
    }
}
