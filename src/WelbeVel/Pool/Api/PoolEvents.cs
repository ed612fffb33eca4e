/*
 * Delegate types for pool events; popped and pushed carry the item moved, and debug-state carries
 * a flag.
 */
namespace WelbeVel.Pool.Api
{
    public delegate void OnInstantiatedEvent();
    public delegate void OnCleanedEvent();
    public delegate void OnPoppedEvent(IPoolableItem poolableItem);
    public delegate void OnPushedEvent(IPoolableItem poolableItem);
    public delegate void OnDebugStateChangedEvent(bool state);
}
