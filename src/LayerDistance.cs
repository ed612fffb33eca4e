/*
 * Gives the camera a per-layer cull distance of Range for the two named layers.
 */
using UnityEngine;

public class LayerDistance : MonoBehaviour {
    public string Layer;
    public string Layer2;
    public float Range = 30;

	// Use this for initialization
	void Start () {
        Camera cam = GetComponent<Camera>();
        // One entry per Unity layer; entries left at 0 use the camera's far clip plane.
        float[] layers = new float[32];
        // NameToLayer returns -1 for an unknown layer name, which is outside the array's range.
        layers[LayerMask.NameToLayer(Layer)] = Range;
        layers[LayerMask.NameToLayer(Layer2)] = Range;
        cam.layerCullDistances = layers;
	}
}
