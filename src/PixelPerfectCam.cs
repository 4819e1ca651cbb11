/*
 * Sizes an orthographic camera so each world pixel covers a whole number of screen pixels, and
 * snaps the camera to a matching grid while it follows a target. Start forces orthographic mode
 * and sizes the camera. Update resizes whenever the window dimensions change, then moves the
 * camera to the followed target's snapped position.
 */
using UnityEngine;

public class PixelPerfectCam : MonoBehaviour
{
    public GameObject followTarget;
    public float correctCamSize;
    public Vector2 targetViewportSizeInPixels = new Vector2(480f, 320f);
    public bool lockToPixels = true;
    public float pixelsPerUnit = 32f;
    private float _pixelLockedPPU = 32f;
    private Camera _camera;
    private int _currentScreenWidth;
    private int _currentScreenHeight;
    private Vector2 _winSize;

    protected void Start()
    {
        _camera = this.GetComponent<Camera>();
        if (!_camera)
        {
            Debug.LogWarning("No camera for pixel perfect cam to use");
        }
        else
        {
            _camera.orthographic = true;
            this.ResizeCamToTargetSize();
        }
    }

    public void ResizeCamToTargetSize()
    {
        if (_currentScreenWidth != UnityEngine.Screen.width || _currentScreenHeight != UnityEngine.Screen.height)
        {
            float widthScale = UnityEngine.Screen.width / targetViewportSizeInPixels.x;
            float heightScale = UnityEngine.Screen.height / targetViewportSizeInPixels.y;
            float scale = 0.0f;
            if (widthScale > heightScale)
                scale = heightScale;
            else
                scale = widthScale;
            // Example at 1920x1080 with a 480x320 target: width scale 4, height scale 3.375; the
            // smaller wins and floors to 3, and anything below 1 is clamped to 1.
            int pixelScale = Mathf.FloorToInt(scale);
            if (pixelScale < 1)
                pixelScale = 1;
            // With 1080, scale 3 and 32 PPU this gives 5.625.
            float camSize = UnityEngine.Screen.height / 2f / pixelScale / pixelsPerUnit;
            _camera.orthographicSize = camSize;
            correctCamSize = camSize;
            // Screen pixels per world unit after scaling, e.g. 3 * 32 = 96.
            _pixelLockedPPU = pixelScale * pixelsPerUnit;
        }
        _winSize = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
    }

    public void Update()
    {
        if (_camera && (_winSize.x != UnityEngine.Screen.width || _winSize.y != UnityEngine.Screen.height))
            ResizeCamToTargetSize();
        if (!_camera || !followTarget)
            return;
        Vector2 targetPos = new Vector2(followTarget.transform.position.x, followTarget.transform.position.y);
        float lockedX = Mathf.Round(_pixelLockedPPU * targetPos.x);
        float lockedY = Mathf.Round(_pixelLockedPPU * targetPos.y);
        // Positions round to steps of 1/_pixelLockedPPU units, e.g. x 1.234 at 96 becomes 118/96 ≈
        // 1.229; z is kept.
        _camera.transform.position = new Vector3(lockedX / _pixelLockedPPU, lockedY / _pixelLockedPPU, _camera.transform.position.z);
    }
}
