using UnityEngine;


/// <summary>
/// Moves cameraTransform around a rest position captured on enable, optionally toggling the
/// Colorful glitch effect while shaking.
/// </summary>
public class CameraShake : MonoBehaviour {

    public float shakeLength = 5;
    public float shakeAmount = 3;
    public float shakeSpeed = 20;

    public float shakeTimer;
    public bool isShaking;

    public Transform cameraTransform;
    private Vector3 originalPos;
    private Vector3 newPos;

    public bool doShake;
    public bool doGlitch;

    private Colorful.Glitch glitch;


    void Awake()
    {
        shakeTimer = shakeLength;
        glitch = GetComponent<Colorful.Glitch>();
        glitch.enabled = false;
    }

    void OnEnable()
    {
        // The rest position is taken once per enable; if the camera is moved elsewhere later, the
        // shake still returns it to this point.
        originalPos = cameraTransform.position;
    }

    // Update is called once per frame
    void Update()
    { 
        if (doShake)
        {
            if (doGlitch)
            {
                // With doGlitch set, the glitch flips on and off every frame during the shake,
                // giving a flicker rather than a steady effect.
                if(glitch.enabled == false)
                {
                    glitch.enabled = true;
                }
                else if (glitch.enabled)
                {
                    glitch.enabled = false;
                }
            }
            Shake();
        }
      
    }

    /// <summary>
    /// This function is used to call DoShake from different scripts
    /// </summary>
    /// <param name="duration">How shake happen for</param>
    /// <param name="amount">How much it will shake</param>
    /// <param name="speed">How fast it will shake</param>
    /// <param name="glitch">Use the screen space glitch</param>
    public void DoShake(float duration, float amount, float speed, bool glitch = false)
    {
        doShake = true;
        shakeTimer = duration;
        shakeAmount = amount;
        shakeSpeed = speed;
        // Seeding newPos with the current position makes the first Shake call pick a fresh random
        // offset right away, since the distance check passes.
        newPos = cameraTransform.position;

        doGlitch = glitch;
    }

    /// <summary>
    /// This lerps the camera randomly around the original screen position based on the variables set by the DoShake function
    /// </summary>
    public void Shake()
    {
        if (shakeTimer > 0)
        {
            isShaking = true;

            // A new random point is chosen only once the camera has lerped close to the previous
            // one; with amount 3 the threshold is 0.1 units.
            if (Vector3.Distance(newPos, cameraTransform.position) <= shakeAmount / 30)
            {
                newPos = originalPos + Random.insideUnitSphere * shakeAmount;
            }

            cameraTransform.position = Vector3.Lerp(cameraTransform.position, newPos, Time.deltaTime * shakeSpeed);

            shakeTimer -= Time.deltaTime;
        }
        else
        {
            shakeTimer = 0f;
            // Snaps back to the rest position so the shake leaves no drift behind.
            cameraTransform.position = originalPos;
            isShaking = false;
            doShake = false;
            glitch.enabled = false;
        }
    }
}
