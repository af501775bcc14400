/*
 * Event data carrying a selection state; Selected and Deselected each return a new instance with
 * State preset.
 */
using System;
using Fentenex.Quavodor.Core.Graphics.Drawable;

namespace Fentenex.Quavodor.Core.Graphics.Utils
{
    public class SelectionEventArgs : EventArgs
    {
        public static SelectionEventArgs Selected() => new SelectionEventArgs { State = ESelectionState.Selected };
        public static SelectionEventArgs Deselected() => new SelectionEventArgs { State = ESelectionState.Deselected };

        public ESelectionState State { get; set; }
    }
}
