// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a tree component that holds its external behaviour, variables and tasks; the trees themselves are not rebuilt.
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class ExternalBehavior : ScriptableObject
    {
    }

    public class ExternalBehaviorTree : ExternalBehavior
    {
    }

    public class BehaviorTree : MonoBehaviour
    {
        [SerializeField] ExternalBehavior externalBehavior;
        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
        readonly List<Task> tasks = new List<Task>();

        // A new external behaviour is a new tree: its tasks are made afresh when asked for.
        public ExternalBehavior ExternalBehavior
        {
            get => externalBehavior;
            set
            {
                if (value != externalBehavior) tasks.Clear();
                externalBehavior = value;
            }
        }

        public SharedVariable GetVariable(string name)
        {
            if (!variables.TryGetValue(name, out var v)) variables[name] = v = new HeldVariable();
            return v;
        }

        public void SetVariableValue(string name, object value) => GetVariable(name).SetValue(value);

        public T FindTask<T>() where T : Task, new()
        {
            foreach (var t in tasks)
                if (t is T found) return found;
            var task = new T();
            tasks.Add(task);
            return task;
        }
    }
}
