using UnityEngine;
using Rewired;

public class PlayerSpriteRotator : MonoBehaviour
{
    public GameObject gun, head, body, targetter;
    public Vector2 gunRotPointRight, gunRotPointLeft, headRotPointRight, headRotPointLeft;
    public bool facingRight = true;
    public bool usingMouse = false;
    public bool manualAiming = false;

    private float rot, headRot;
    private PlayerInput input;
    private Vector2 lastStickPos;
    private Player player;
    private PlayerAnimator anim;
    private CameraZoomFollow camScript;
    private float lastXInput;

    public float minScale = 1;
    public float maxScale = 3;

    private void Awake()
    {
        player = GetComponent<Player>();
        input = GetComponent<PlayerInput>();
        anim = GetComponent<PlayerAnimator>();
        camScript = Camera.main.GetComponent<CameraZoomFollow>();
    }

    private void Start()
    {
        if (player.playerNumber == 0)
        {
            if (FindObjectOfType<PersistentGameManager>().firstPlayerMouseControl)
            {
                usingMouse = true;
            }
        }

        lastStickPos = new Vector2(1, 0);
    }

    void Update()
    {
        AdjustSize();
        //Get mouse / controller input for gun rotation
        if (usingMouse)
        {
            Vector3 mousePos = Input.mousePosition;
            Vector2 mousePosScreen = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, transform.position.z - Camera.main.transform.position.z));
            rot = Mathf.Atan2(mousePosScreen.y - transform.position.y, mousePosScreen.x - transform.position.x) * Mathf.Rad2Deg;
            headRot = rot;
        }
        else
        {
            if(input.rotationalInput.x != 0)
            {
                lastStickPos = input.rotationalInput;
            }

            if (input.directionalInput.x != 0)
            {
                lastXInput = input.directionalInput.x;
            }

            rot = Mathf.Atan2(lastStickPos.y, lastStickPos.x) * Mathf.Rad2Deg;
            headRot = rot;
        }

        if(input.rotationalInput != Vector2.zero || usingMouse == true)
        {
            manualAiming = true;
        }
        else
        {
            manualAiming = false;
        }

        if (player.wallSliding)
        {
            manualAiming = false;
        }

        if(manualAiming == false || player.hasFlag == true)
        {
            if(targetter.activeSelf == true)
            {
                targetter.SetActive(false);
            }

            if(lastXInput >= 0)
            {
                facingRight = true;
                rot = 0;
                headRot = 0;
            }
            else if (lastXInput < 0)
            {
                facingRight = false;
                rot = 180;
                headRot = 180;
            }
        }
        else
        {
            if (targetter.activeSelf == false)
            {
                targetter.SetActive(true);
            }

            if (rot < 90 && rot > -90)
            {
                facingRight = true;
                lastXInput = 1;
            }
            else
            {
                facingRight = false;
                lastXInput = -1;
            }
        }

        if(player.wallSliding == false)
        {
            anim.EnableGun();

            if (facingRight)
            {
                gun.transform.localPosition = gunRotPointRight;
                head.transform.localPosition = headRotPointRight;
                gun.transform.localScale = new Vector3(1f, 1f, 1f);
                head.transform.localScale = new Vector3(1f, 1f, 1f);

                if (player.wallSliding == false)
                {
                    body.transform.localScale = new Vector3(1f, 1f, 1f);
                }

                if (headRot > 30)
                {
                    headRot = 30;
                }
                if (headRot < -30)
                {
                    headRot = -30;
                }
            }
            else
            {
                gun.transform.localPosition = gunRotPointLeft;
                head.transform.localPosition = headRotPointLeft;
                gun.transform.localScale = new Vector3(1f, -1f, 1f);
                head.transform.localScale = new Vector3(1f, -1f, 1f);

                if (player.wallSliding == false)
                {
                    body.transform.localScale = new Vector3(-1f, 1f, 1f);
                }

                if (headRot < 150 && headRot > 0)
                {
                    headRot = 150;
                }
                if (headRot > -150 && headRot < 0)
                {
                    headRot = -150;
                }
            }

            gun.transform.rotation = Quaternion.Euler(0, 0, rot);
            head.transform.rotation = Quaternion.Euler(0, 0, headRot);
        }
        else
        {
            anim.DisableGun();

            if(player.wallDirX == 1)
            {
                body.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                body.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
    }

    private void AdjustSize()
    {
        float t = Mathf.InverseLerp(camScript.minZoom, camScript.maxZoom, Camera.main.orthographicSize);
        float currentScale = minScale + (maxScale - minScale) * t;
        targetter.transform.localScale = new Vector3(currentScale, currentScale, currentScale);

    }
}
