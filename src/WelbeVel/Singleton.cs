using UnityEngine;

namespace WelbeVel
{
    /// <summary>
    /// Base for the managers that live across scenes. The first instance is kept and survives scene
    /// loads; a later copy (a scene holding it loaded again) destroys its own GameObject.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            Ini();
        }

        /// <summary>
        /// Runs once, on the instance that is kept.
        /// </summary>
        protected virtual void Ini()
        {
        }
    }
}
