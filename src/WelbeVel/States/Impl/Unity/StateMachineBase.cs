using System.Collections.Generic;
using UnityEngine;
using WelbeVel.States.Api;

namespace WelbeVel.States.Impl.Unity
{
    /// <summary>
    /// Holds states by the order they were added. Switching exits the current state and enters the
    /// new one; switching to null exits it and enters none, and the state is kept so that switching
    /// to it again re-enters it.
    /// </summary>
    public abstract class StateMachineBase : MonoBehaviour
    {
        private List<IState> _states = new List<IState>();
        protected IState _currentState;
        protected bool _inState;

        protected void AddState(IState state)
        {
            _states.Add(state);
        }

        protected void SwitchState(int index)
        {
            SwitchState(_states[index]);
        }

        protected void SwitchState(IState state)
        {
            if (_currentState != null && _inState)
            {
                _currentState.Exit();
            }
            _inState = state != null;
            if (state == null) return;
            _currentState = state;
            _currentState.Enter();
        }

        protected virtual void Update()
        {
            if (_currentState != null && _inState)
            {
                _currentState.Execute();
            }
        }
    }
}
