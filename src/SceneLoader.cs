/*
 * Keeps one persistent instance that starts loading a list of scenes without tracking progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance;

    void Awake()
    {
        if(Instance!=null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(Instance);
        }
    }

    /// <summary>
    /// _scenes needs at least one name; the first replaces the loaded scenes unless
    /// _loadFirstSceneAdditive is true, the rest are added beside it.
    /// </summary>
    public void LoadScenes(string[] _scenes, bool _loadFirstSceneAdditive = false)
    {
        SceneManager.LoadSceneAsync(_scenes[0], _loadFirstSceneAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        for (int i = 1; i < _scenes.Length; i++)
        {
            SceneManager.LoadSceneAsync(_scenes[i], LoadSceneMode.Additive);
        }
    }
}
