/*
 * Carries the old and new eOs32States of a transition. Os32Plugin.ChangeState creates it with the
 * state being left and the state entered, then raises StateChanged.
 */
using System;

namespace melleria.MM640_Config
{
    public class StateChangeEventArgs : EventArgs
    {
        private eOs32States _NewState;
        private eOs32States _OldState;

        public eOs32States NewState { get { return _NewState; } }
        public eOs32States OldState { get { return _OldState; } }

        public StateChangeEventArgs(eOs32States OldState, eOs32States NewState)
        {
            _OldState = OldState;
            _NewState = NewState;
        }
    }
}
