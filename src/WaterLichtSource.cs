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
      // The direction comes from this object's forward axis, and LichtSource only gates the
      // update. ExecuteInEditMode makes the material update in the editor as well.
      WaterMaterial.SetVector("_WorldLightDir", transform.rotation * Vector3.forward);
    }
  }
}
