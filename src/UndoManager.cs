/*
 * Keeps undo and redo stacks of state snapshots as strings and raises Change after every
 * modification.
 */
using System;
using System.Collections.Generic;

namespace HerbertEditor
{
    class UndoManager
    {
        private Stack<string> undo = new Stack<string>();
        private Stack<string> redo = new Stack<string>();
        public bool CanUndo { get { return undo.Count > 0; } }
        public bool CanRedo { get { return redo.Count > 0; } }
        public event EventHandler Change;
        /// <summary>
        /// Records the state from before an edit; a new edit discards any redo history.
        /// </summary>
        public void Do(string data)
        {
            undo.Push(data);
            redo.Clear();
            if (Change != null)
                Change(this, EventArgs.Empty);
        }
        /// <summary>
        /// Pushes the current state onto the redo stack and returns the previous one; callers must
        /// check CanUndo first, because popping an empty Stack throws.
        /// </summary>
        public string Undo(string data)
        {
            redo.Push(data);
            string str = undo.Pop();
            if (Change != null)
                Change(this, EventArgs.Empty);
            return str;
        }
        /// <summary>
        /// Mirrors Undo in the other direction, so callers must check CanRedo first.
        /// </summary>
        public string Redo(string data)
        {
            undo.Push(data);
            string str = redo.Pop();
            if (Change != null)
                Change(this, EventArgs.Empty);
            return str;
        }
        public void Clear()
        {
            undo.Clear();
            redo.Clear();
            if (Change != null)
                Change(this, EventArgs.Empty);
        }
    }
}
