/*
 * Checks that the loaded scenes match the configured list and, on mismatch, asks the scene loader
 * to start the scenes again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Mission8SceneCheck : MonoBehaviour
{
    public List<string> sceneNames = new List<string>();
    private List<string> scenes = new List<string>();

    private void Awake()
    {
        for(int i = 0; i < SceneManager.sceneCount; i++)
        {
            scenes.Add(SceneManager.GetSceneAt(i).name);
        }

        // More loaded scenes than configured names counts as a mismatch, even when every
        // configured name is present.
        if(scenes.Count > sceneNames.Count)
        {
            ReloadMission();
            return;
        }

        // Each configured name must be among the loaded scenes; the first missing one triggers the
        // reload.
        for(int i = 0; i < sceneNames.Count; i++)
        {
            if(!scenes.Contains(sceneNames[i]))
            {
                ReloadMission();
                return;
            }
        }

        Debug.Log("Mission 8 loaded in correctly");
    }

    private void ReloadMission()
    {
        Debug.Log("Reloaded mission 8, wrong scenes were loaded");
        WelbeVel.Singleton<LoadInScenes>.Instance.StartScenes();
    }
}
