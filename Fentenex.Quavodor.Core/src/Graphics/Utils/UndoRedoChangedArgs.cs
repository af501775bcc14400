/*
 * Event data saying whether undo and redo are available.
 */
using System;
using System.Collections.Generic;

namespace Fentenex.Quavodor.Core.Graphics.Utils
{
    public class UndoRedoChangedArgs : EventArgs
    {
        public bool RedoEnabled { get; set; }
        public bool UndoEnabled { get; set; }

        public UndoRedoChangedArgs()
        {
        }

        public UndoRedoChangedArgs(List<DrawAction> drawActions, int drawActionIndex)
        {
            // Example: 3 actions at index 1 enable both redo and undo, and index -1 disables undo.
            RedoEnabled = drawActions.Count - 1 > drawActionIndex;
            UndoEnabled = drawActionIndex > -1;
        }
    }
}
