/*
 * On Awake, loads each listed scene additively, then one frame later makes the first of them the
 * active scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadSceneAdditive : MonoBehaviour
{
    public string[] Scenes;

    private void Awake()
    {
        StartCoroutine(LoadScenes());
    }

    private IEnumerator LoadScenes()
    {
        // An empty list loads nothing.
        if (Scenes.Length > 0)
        {
            SceneManager.LoadScene(Scenes[0], LoadSceneMode.Additive);
            for (int i = 1; i < Scenes.Length; i++)
            {
                SceneManager.LoadScene(Scenes[i], LoadSceneMode.Additive);
            }

            // LoadScene finishes on the next frame, so the active scene is set after one yield.
            yield return null;
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(Scenes[0]));
        }
    }
}
