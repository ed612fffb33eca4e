/*
 * Each frame sets the material's _Color between Color1 and Color2 on a cosine wave.
 */
using UnityEngine;

public class ShaderPulse : MonoBehaviour {

    public Material material;

    public float Speed;

    public Color Color1 = Color.white;

    public Color Color2 = Color.white;
	
	// Update is called once per frame
	void Update ()
    {
        if(material != null)
        {
            // (cos + 1) * 0.5 stays within 0..1, gives Color2 at time 0, and completes a cycle
            // every 2π/Speed seconds.
            material.SetColor("_Color", Color.Lerp(Color1, Color2, (Mathf.Cos(Time.time * Speed) + 1) * 0.5f));
        }
	}
}
