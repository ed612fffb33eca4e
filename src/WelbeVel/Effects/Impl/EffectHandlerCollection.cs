/*
 * Keeps IEffectHandler instances in a dictionary keyed by int id and forwards play, pause and stop
 * calls to one handler or to all of them. One of the Instantiation overloads must run first: until
 * the dictionary exists, every checked method logs a message and returns without acting. Lookups
 * go through CheckID and CheckState, which report problems through DebugLog only while debugging
 * is switched on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Effects.Impl
{
    public class EffectHandlerCollection : MonoBehaviour
    {
        /// <summary>
        /// Used by the parameterless Instantiation, so messages are logged unless SetDebug turns
        /// them off.
        /// </summary>
        public const bool DefaultDebugState = true;

        protected bool _isDebugging;
        protected Dictionary<int, Api.IEffectHandler> _effectHandlers;

        public virtual int Count
        {
            get
            {
                return _effectHandlers == null ? 0 : _effectHandlers.Count;
            }
        }

        public void Instantiation()
        {
            Instantiation(DefaultDebugState);
        }

        public void Instantiation(bool debugState)
        {
            // Calling Instantiation again empties the old dictionary and then replaces it, so
            // every previously added handler is dropped.
            if (_effectHandlers != null)
            {
                Clear();
            }
            _effectHandlers = new Dictionary<int, Api.IEffectHandler>();
            SetDebug(debugState);
        }

        public void Add(int id, Api.IEffectHandler effectHandler)
        {
            if (!CheckState()) return;

            // A duplicate id is rejected and the handler already stored under it is kept.
            if (_effectHandlers.ContainsKey(id))
            {
                DebugLog("The provided id is already known, please use a different id");
                return;
            }

            _effectHandlers.Add(id, effectHandler);
        }

        public void Remove(int id)
        {
            if (!CheckID(id)) return;

            if (!CheckState()) return;

            _effectHandlers.Remove(id);
        }

        public void Clear()
        {
            if (!CheckState()) return;

            _effectHandlers.Clear();
        }

        public bool IsPlaying(int id)
        {
            if (!CheckID(id)) return false;

            if (!CheckState()) return false;

            return _effectHandlers[id].IsPlaying;
        }

        public void Play(int id)
        {
            if (!CheckID(id)) return;

            if (!CheckState()) return;

            _effectHandlers[id].Play();
        }

        public void Play(int id, Vector3 position)
        {
            if (!CheckID(id)) return;

            if (!CheckState()) return;

            _effectHandlers[id].Play(position);
        }

        public void Play(int id, Vector3 position, Quaternion rotation)
        {
            if (!CheckID(id)) return;

            if (!CheckState()) return;

            _effectHandlers[id].Play(position, rotation);
        }

        public void Pause(int id)
        {
            if (!CheckID(id)) return;

            if (!CheckState()) return;

            _effectHandlers[id].Pause();
        }

        public void Stop(int id)
        {
            if (!CheckID(id)) return;

            if (!CheckState()) return;

            _effectHandlers[id].Stop();
        }

        public void PlayAll()
        {
            if (!CheckState()) return;

            // Each key is routed through Play(id), which repeats the checks; entries must not be
            // added or removed during the loop, since changing a Dictionary while enumerating it
            // throws.
            foreach (KeyValuePair<int, Api.IEffectHandler> effectHandler in _effectHandlers)
            {
                Play(effectHandler.Key);
            }
        }

        public void PauseAll()
        {
            if (!CheckState()) return;

            foreach (KeyValuePair<int, Api.IEffectHandler> effectHandler in _effectHandlers)
            {
                Pause(effectHandler.Key);
            }
        }

        public void StopAll()
        {
            if (!CheckState()) return;

            foreach (KeyValuePair<int, Api.IEffectHandler> effectHandler in _effectHandlers)
            {
                Stop(effectHandler.Key);
            }
        }

        public int CountAlive(int id)
        {
            // Unlike the other per-id methods this runs no checks, so the collection must be
            // instantiated and the id added beforehand, or the dictionary access throws.
            return _effectHandlers[id].CountAlive;
        }

        public void SetDebug(bool debugState)
        {
            _isDebugging = debugState;
        }

        protected void DebugLog(string message)
        {
            if (_isDebugging == false) return;
            // Wraps this component in orange and the message in bold using Unity console rich-text
            // tags.
            Debug.Log(string.Format("<color=orange>{0}</color> - <b>{1}</b>", this, message));
        }

        protected bool CheckID(int id)
        {
            // Also calls CheckState, so it returns false both for an uninstantiated collection and
            // for an unknown id.
            if (!CheckState()) return false;

            if (!_effectHandlers.ContainsKey(id))
            {
                DebugLog("The provided id is not known, are you sure this id is added?");
                return false;
            }
            return true;
        }

        protected bool CheckState()
        {
            if (_effectHandlers == null)
            {
                DebugLog("EffectHandler dictionary is null, did you called any Instantiation method?");
                return false;
            }
            return true;
        }
    }
}
