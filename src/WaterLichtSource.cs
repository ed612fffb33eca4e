using UnityEngine;

[ExecuteInEditMode]
public class WaterLichtSource : MonoBehaviour 
{
  public Transform LichtSource;
  public Material WaterMaterial;

  void Update()
  {
    if(LichtSource != null && WaterMaterial != null)
    {
      // The direction is LichtSource's forward axis. ExecuteInEditMode makes the material update
      // in the editor as well.
      WaterMaterial.SetVector("_WorldLightDir", LichtSource.rotation * Vector3.forward);
    }
  }
}
