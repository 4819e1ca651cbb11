using UnityEngine;

/// <summary>
/// Scales the object linearly with camera zoom, from minScale at minZoom to maxScale at maxZoom.
/// </summary>
public class AutoScaler : MonoBehaviour
{
    CameraZoomFollow camScript;
    public float minScale = 1f;
    public float maxScale = 2f;

    public bool dynamicResizing = true;

    void Start ()
    {
        camScript = Camera.main.GetComponent<CameraZoomFollow>();
	}
	
	void Update ()
    {
        if (dynamicResizing) AdjustSize();
    }



    //Auto adjust background pieces to scale with camera zoom
    void AdjustSize ()
    {
        // Zoom outside the range clamps t to 0..1. Zoom halfway gives t 0.5 and scale 1.5 with the
        // defaults.
        float t = Mathf.InverseLerp(camScript.minZoom, camScript.maxZoom, Camera.main.orthographicSize); //get range of camera zoom
        float scale = minScale + (maxScale - minScale) * t; //get equation to map this to our own min & max range
        transform.localScale = new Vector3(scale, scale, scale); //set object to be between the two
    }
}
