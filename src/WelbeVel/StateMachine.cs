/*
 * Drives an owner object through the values of an enum T by calling the owner's parameterless
 * methods named Begin_, Update_ and End_ followed by the state's name. The constructor looks those
 * methods up by reflection once and stores them in three arrays indexed by the enum's integer
 * value. SetState runs the old state's End and the new state's Begin, and each call to Update runs
 * the current state's Update.
 */
using System;

using System.Reflection;

namespace WelbeVel
{
    public class StateMachine<T> where T : struct, IConvertible
    {
        public T oldState { get; private set; }

        public T currentState { get; private set; }

        public T newState { get; private set; }

        /// <summary>
        /// The arrays are indexed by Convert.ToInt32 of a state, so the enum's values must be
        /// exactly 0 to n-1. A null slot means the owner has no matching method.
        /// </summary>
        private Action[] StartState;

        private Action[] UpdateState;

        private Action[] EndState;

        private object stateClass;

        private bool isInitialized;

        public StateMachine(object owner)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            this.stateClass = owner;
            this.CreateDelegate();
        }

        ~StateMachine()
        {
            for (var i = 0; i < this.StartState.Length; i++)
            {
                this.StartState[i] = null;
                this.UpdateState[i] = null;
                this.EndState[i] = null;
            }
        }

        public void SetState(T state, bool forceUpdate = false)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            int intState = Convert.ToInt32(state);

            // Once a first state has been set, a request for the current state, or for the state a
            // transition is already heading to, is ignored. Before that, even the default state
            // (value 0) goes through so that its Begin method runs.
            if (Convert.ToInt32(this.currentState) == intState || Convert.ToInt32(this.newState) == intState)
            {
                if (this.isInitialized)
                {
                    return;
                }
            }

            var inCurrentState = Convert.ToInt32(this.currentState);

            this.newState = state;

            // No End runs on the first call, because the default currentState was never begun.
            // With enum {Idle, Run}, SetState(Idle) runs only Begin_Idle; a later SetState(Run)
            // runs End_Idle, sets oldState to Idle and runs Begin_Run.
            if (this.EndState[inCurrentState] != null && this.isInitialized)
            {
                this.EndState[inCurrentState]();
            }

            this.isInitialized = true;
            this.oldState = this.currentState;
            this.currentState = state;

            if (this.StartState[intState] != null)
            {
                this.StartState[intState]();
            }

            if (forceUpdate)
            {
                if (this.UpdateState[intState] != null)
                {
                    this.UpdateState[intState]();
                }
            }
        }

        private void CreateDelegate()
        {
            var stateNames = Enum.GetNames(typeof(T));
            Array.Resize(ref this.StartState, stateNames.Length);
            Array.Resize(ref this.UpdateState, stateNames.Length);
            Array.Resize(ref this.EndState, stateNames.Length);

            for (var i = 0; i < stateNames.Length; i++)
            {
                this.StartState[i] = this.ConfigureDelegate("Begin_" + stateNames[i]);
                this.UpdateState[i] = this.ConfigureDelegate("Update_" + stateNames[i]);
                this.EndState[i] = this.ConfigureDelegate("End_" + stateNames[i]);
            }
        }

        private Action ConfigureDelegate(string functionName)
        {
            var method = this.stateClass.GetType().GetMethod(functionName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);

            if (method != null)
            {
                return (Action)Delegate.CreateDelegate(typeof(Action), this.stateClass, functionName);
            }

            return null;
        }

        public void Update()
        {
            var inCurrentState = Convert.ToInt32(this.currentState);

            if (this.UpdateState[inCurrentState] != null)
            {
                this.UpdateState[inCurrentState]();
            }
        }
    }
}
