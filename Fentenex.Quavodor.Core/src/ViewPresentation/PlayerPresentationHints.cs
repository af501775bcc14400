using Fentenex.Quavodor.Core.Model;
using MvvmCross.ViewModels;

namespace Fentenex.Quavodor.Core.ViewPresentation
{
    /// <summary>
    /// Shrinks the live stream player.
    /// </summary>
    public class MinimizePlayerPresentationHint : MvxPresentationHint
    {
    }

    /// <summary>
    /// Shows the live stream player full screen.
    /// </summary>
    public class MaximizePlayerPresentationHint : MvxPresentationHint
    {
    }

    /// <summary>
    /// Hides the live stream player; lostNetwork tells that the device's network went away.
    /// </summary>
    public class HidePlayerPresentationHint : MvxPresentationHint
    {
        public bool LostNetwork { get; }

        public HidePlayerPresentationHint(bool lostNetwork)
        {
            LostNetwork = lostNetwork;
        }
    }

    /// <summary>
    /// Shows the live stream player again after it was hidden.
    /// </summary>
    public class ShowPlayerPresentationHint : MvxPresentationHint
    {
    }

    /// <summary>
    /// Switches the main screen to the given tab.
    /// </summary>
    public class SwitchToTabPresentationHint : MvxPresentationHint
    {
        public TabPageEnum Tab { get; }

        public SwitchToTabPresentationHint(TabPageEnum tab)
        {
            Tab = tab;
        }
    }
}
