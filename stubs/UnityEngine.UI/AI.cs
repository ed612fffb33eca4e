// Stand-in for Unity's navigation (UnityEngine.AI): the agent component and the settings the game reads.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public int avoidancePriority = 50;
    }
}
