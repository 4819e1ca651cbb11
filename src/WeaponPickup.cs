using UnityEngine;

/// <summary>
/// Carried by the weapon prefabs a broken crate drops. The first player to touch it gets the gun
/// or grenade type it names, with its ammo, and the pickup is gone.
/// </summary>
public class WeaponPickup : MonoBehaviour
{
    public bool isGrenade;
    /// <summary>
    /// Index into the player's GunController.guns. Slot 0 is the default gun, so a pickup uses 1 or
    /// above.
    /// </summary>
    public int gunIndex = 1;
    public GrenadeController.GrenadeType grenadeType;
    /// <summary>
    /// Shots for a gun (flame ticks for a flamethrower) or grenades for a grenade type; the HUD
    /// shows at most 3 grenades.
    /// </summary>
    public int ammo = 10;

    bool pickedUp;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            PickUp(collision.gameObject);
        }
    }

    void PickUp(GameObject player)
    {
        // Destroy waits for the end of the frame, so a second touch in the same frame (another
        // player) must not give it again.
        if (!pickedUp)
        {
            pickedUp = true;
            GiveWeapon(player);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A gun replaces the current one and its ammo. currentAmmo is set along with currentGun,
    /// since GunController falls back to slot 0 whenever ammo is zero.
    /// </summary>
    void GiveWeapon(GameObject player)
    {
        if (isGrenade)
        {
            GrenadeController grenades = player.GetComponent<GrenadeController>();
            grenades.type = grenadeType;
            grenades.currentAmmo = ammo;
        }
        else
        {
            GunController gun = player.GetComponent<GunController>();
            gun.currentGun = gunIndex;
            gun.currentAmmo = ammo;
            player.GetComponent<PlayerGunSprite>().SwapGunSprite(gun.guns[gunIndex].gunSprite);
        }

        player.GetComponent<PlayerSounds>().PlayPowerUpSound();
    }
}
