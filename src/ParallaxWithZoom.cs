using UnityEngine;

/// <summary>
/// Scales and offsets background layers against the camera's orthographic size so deeper layers
/// move and zoom less than the foreground.
/// </summary>
public class ParallaxWithZoom : MonoBehaviour {

    public ParallaxObject[] objects;
    private Camera cam;
    public float referenceSize = 2;

    private void Awake()
    {
        cam = Camera.main;
    }

    private void LateUpdate()
    {
        // Ratio to the reference size; 1 means no extra zoom, e.g. size 4 with reference 2 gives
        // 2.
        float zoom = cam.orthographicSize / referenceSize;

        for (int i = 0; i < objects.Length; i++)
        {

            //Scale the parallax object bigger or smaller based on cam size, reference
            //orth size of camera
            float zoomSize = (zoom - 1) * objects[i].sizeParallax + 1;
            Vector3 newScale = objects[i].parallaxObject.localScale;
            newScale.x = zoomSize;
            newScale.y = zoomSize;
            objects[i].parallaxObject.localScale = newScale;

            //new zoom position based on zoom size and the camera position

            Vector3 newPos = objects[i].parallaxObject.position;

            // A layer with xParallax 1 and zoomSize 1 sits exactly at the camera x; 0 leaves it
            // fixed at the world origin.
            newPos.x = cam.transform.position.x * (1 - zoomSize + (zoomSize * objects[i].xParallax));
            newPos.y = cam.transform.position.y * (1 - zoomSize + (zoomSize * objects[i].yParallax));

            objects[i].parallaxObject.position = newPos;


        }
    }
    [System.Serializable]
    public class ParallaxObject
    {
        public Transform parallaxObject;
        public float xParallax = 0.2f;
        public float yParallax = 0.2f;
        public float sizeParallax = 0.2f;

    }
}
