// Stand-in for Behavior Designer and its Movement and Tactical packs (BehaviorDesigner.Runtime.Tasks/.Tactical): the task types that the game reaches.
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    public abstract class Task
    {
    }
}

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public class Follow : Task
    {
        public SharedGameObject target;
    }
}

namespace BehaviorDesigner.Runtime.Tactical
{
    public interface IDamageable
    {
        void Damage(float amount);
        bool IsAlive();
    }
}
