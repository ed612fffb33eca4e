// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): shared variables that hold what the game sets, and the global variable store.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable
    {
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    [Serializable]
    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] protected T mValue;

        public T Value { get => mValue; set => mValue = value; }

        public override object GetValue() => mValue;
        public override void SetValue(object value) => mValue = (T)value;
    }

    [Serializable]
    public class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value) => new SharedInt { mValue = value };
    }

    [Serializable]
    public class SharedGameObject : SharedVariable<GameObject>
    {
        public static implicit operator SharedGameObject(GameObject value) => new SharedGameObject { mValue = value };
    }

    [Serializable]
    public class SharedGameObjectList : SharedVariable<List<GameObject>>
    {
        public SharedGameObjectList() => mValue = new List<GameObject>();

        public static implicit operator SharedGameObjectList(List<GameObject> value) => new SharedGameObjectList { mValue = value };
    }

    // A variable of a tree whose declaration was an editor asset: it takes whatever value the game gives it.
    sealed class HeldVariable : SharedVariable<object>
    {
    }

    public class GlobalVariables
    {
        static GlobalVariables instance;
        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

        /// <summary>
        /// Here Instance is a plain object made on first use, so it is never null and starts empty.
        /// In Behavior Designer the global variables are an asset loaded from Resources.
        /// </summary>
        public static GlobalVariables Instance => instance ?? (instance = new GlobalVariables());

        public SharedVariable GetVariable(string name) => variables.TryGetValue(name, out var v) ? v : null;

        public void SetVariable(string name, SharedVariable sharedVariable) => variables[name] = sharedVariable;
    }
}
