/*
 * Shows an indicator at the screen edge, pointing toward a target that is outside the main
 * camera's view, and hides it when the target is visible or cleared. The indicator is a separate
 * instantiated object. Each frame its scale follows the orthographic zoom range held by the
 * camera's CameraZoomFollow component.
 */
using UnityEngine;

public class OffScreenTargettter : MonoBehaviour
{
    private Camera cam;
    public Transform target;
    public GameObject targetter;
    private GameObject i_targetter;
    private Vector3 screenPoint;
    public float minScale = 1f;
    public float maxScale = 2f;
    private CameraZoomFollow camScript;

    void Start()
    {
        cam = Camera.main;
        camScript = cam.GetComponent<CameraZoomFollow>();

        // The indicator is created unparented at this object's position and starts hidden.
        // OnDestroy removes it along with its owner.
        i_targetter = Instantiate(targetter, transform.position, Quaternion.identity);
        i_targetter.SetActive(false);
    }

    void OnDestroy()
    {
        Destroy(i_targetter);
    }

    void Update()
    {
        AdjustSize();

        if(target != null) {
            
            screenPoint = cam.WorldToViewportPoint(target.transform.position);
            // Viewport coordinates run from 0 to 1 across the visible screen, so the 0.01 margin
            // counts a target just past the edge as visible.
            if(screenPoint.x > -0.01f && screenPoint.x < 1.01f && screenPoint.y > -0.01f && screenPoint.y < 1.01f) {

                if(i_targetter.activeSelf) {
                    i_targetter.SetActive(false);
                }

            } else {

                if(!i_targetter.activeSelf) {
                    i_targetter.SetActive(true);
                }
                
                // Clamping pulls the point just inside the screen. z still holds the target's
                // distance from the camera, so ViewportToWorldPoint places the indicator at the
                // target's depth.
                screenPoint.x = Mathf.Clamp(screenPoint.x, 0.01f, 0.99f);
                screenPoint.y = Mathf.Clamp(screenPoint.y, 0.01f, 0.99f);

                i_targetter.transform.position = cam.ViewportToWorldPoint(screenPoint);

                // The angle comes from the target's position in camera space, so it stays correct
                // if the camera is rotated. The -90 turns a sprite that points up by default to
                // face the target. For example, a target straight right gives 0 - 90 = -90 degrees.
                Vector3 targetInCameraSpace = cam.transform.InverseTransformPoint(target.transform.position);
                float angle = Mathf.Atan2(targetInCameraSpace.y, targetInCameraSpace.x) * Mathf.Rad2Deg - 90;
                
                i_targetter.transform.localRotation = Quaternion.Euler(0,0,angle);
            }

        } else if(i_targetter.activeSelf) {
            i_targetter.SetActive(false);
        }

    }

    private void AdjustSize() {

        // InverseLerp clamps to the range 0 to 1, so the scale stays between minScale and
        // maxScale. For example, with minZoom 5, maxZoom 15 and size 10, ratio is 0.5 and scale is
        // 1 + 1 * 0.5 = 1.5.
        float ratio = Mathf.InverseLerp(camScript.minZoom, camScript.maxZoom, Camera.main.orthographicSize);
        float finalScale = minScale + (maxScale - minScale) * ratio;

        i_targetter.transform.localScale = new Vector3(finalScale,finalScale,finalScale);
    }

    public void SetTarget(Transform t) {
        target = t;
    }

    public void ClearTarget() {
        target = null;
    }
}
