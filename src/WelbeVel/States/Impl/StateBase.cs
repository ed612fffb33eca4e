/*
 * Base state whose Enter, Execute and Exit hooks do nothing until a subclass overrides the ones it
 * needs.
 */
using WelbeVel.States.Api;

namespace WelbeVel.States.Impl
{
    public abstract class StateBase : IState
    {
        protected StateBase()
        {
        }

        public virtual void Enter()
        {
        }

        public virtual void Execute()
        {
        }

        public virtual void Exit()
        {
        }
    }
}
