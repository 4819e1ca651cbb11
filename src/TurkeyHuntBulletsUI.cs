using UnityEngine;
using UnityEngine.UI;

public class TurkeyHuntBulletsUI : MonoBehaviour
{
    public Image[] bullets;
    public Sprite bulletOn, bulletOff;

    public GunController gunScript;

    void Update()
    {
        switch(gunScript.currentAmmo)
        {
            case 0:
                bullets[0].sprite = bulletOff;
                bullets[1].sprite = bulletOff;
                bullets[2].sprite = bulletOff;
                break;
            case 1:
                bullets[0].sprite = bulletOn;
                bullets[1].sprite = bulletOff;
                bullets[2].sprite = bulletOff;
                break;
            case 2:
                bullets[0].sprite = bulletOn;
                bullets[1].sprite = bulletOn;
                bullets[2].sprite = bulletOff;
                break;
            case 3:
                bullets[0].sprite = bulletOn;
                bullets[1].sprite = bulletOn;
                bullets[2].sprite = bulletOn;
                break;
        }
    }
}
