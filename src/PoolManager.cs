using UnityEngine;

/// <summary>
/// One per level. Holds ready-made bullets, shell casings, explosions and dust puffs as children
/// resting at its own position, and hands them out in turn. Nothing is created or destroyed
/// during play: when every object of a kind has been used, the oldest is handed out again.
/// </summary>
public class PoolManager : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject basicBulletPrefab;
    public GameObject rocketPrefab;
    public GameObject sniperBulletPrefab;
    public GameObject guassBulletPrefab;
    public GameObject bounceBulletPrefab;
    public GameObject shellCasingPrefab;
    public GameObject mediumExplosionPrefab;
    public GameObject smallExplosionPrefab;
    public GameObject footstepPuffPrefab;
    public GameObject jumpPuffPrefab;
    public GameObject landPuffPrefab;

    /// <summary>
    /// Objects made of each kind. A wide eight-way shot takes eight bullets at once.
    /// </summary>
    public int poolSize = 40;

    GameObject[][] pools;
    int[] nextIndex;

    enum PoolType { BasicBullet, Rocket, SniperBullet, GuassBullet, BounceBullet, ShellCasing, MediumExplosion, SmallExplosion, FootstepPuff, JumpPuff, LandPuff }

    /// <summary>
    /// Filled in Awake, so the pooled objects run their own Start (which records this object's
    /// position as their resting place) before anything asks for them. They stay active: Bullet,
    /// StaticAnimation and FootstepSprite park themselves back here instead of switching off.
    /// </summary>
    void Awake()
    {
        GameObject[] prefabs = { basicBulletPrefab, rocketPrefab, sniperBulletPrefab, guassBulletPrefab, bounceBulletPrefab, shellCasingPrefab, mediumExplosionPrefab, smallExplosionPrefab, footstepPuffPrefab, jumpPuffPrefab, landPuffPrefab };
        pools = new GameObject[prefabs.Length][];
        nextIndex = new int[prefabs.Length];

        for (int i = 0; i < prefabs.Length; i++)
        {
            pools[i] = new GameObject[poolSize];
            for (int j = 0; j < poolSize; j++)
            {
                pools[i][j] = Instantiate(prefabs[i], transform.position, Quaternion.identity, transform);
            }
        }
    }

    /// <summary>
    /// Round robin: the object handed out longest ago comes back first.
    /// </summary>
    GameObject GetNext(PoolType type)
    {
        int t = (int)type;
        GameObject next = pools[t][nextIndex[t]];
        nextIndex[t] = (nextIndex[t] + 1) % pools[t].Length;
        return next;
    }

    /// <summary>
    /// The pool is the only place a bullet gets its speed and shooter.
    /// </summary>
    GameObject GetBullet(PoolType type, float speed, int playerNumber)
    {
        GameObject bullet = GetNext(type);
        bullet.GetComponent<Bullet>().speed = speed;
        bullet.GetComponent<Bullet>().playerThatFiredMe = playerNumber;
        return bullet;
    }

    public GameObject GetBasicBullet(float speed, int playerNumber)
    {
        return GetBullet(PoolType.BasicBullet, speed, playerNumber);
    }

    public GameObject GetRocket(float speed, int playerNumber)
    {
        return GetBullet(PoolType.Rocket, speed, playerNumber);
    }

    public GameObject GetSniperBullet(float speed, int playerNumber)
    {
        return GetBullet(PoolType.SniperBullet, speed, playerNumber);
    }

    public GameObject GetGuassBullet(float speed, int playerNumber)
    {
        return GetBullet(PoolType.GuassBullet, speed, playerNumber);
    }

    public GameObject GetBounceBullet(float speed, int playerNumber)
    {
        return GetBullet(PoolType.BounceBullet, speed, playerNumber);
    }

    /// <summary>
    /// A reused casing may still be falling from its last throw, so its velocity is cleared
    /// before the caller places and throws it again.
    /// </summary>
    public GameObject GetShellCasing()
    {
        GameObject shell = GetNext(PoolType.ShellCasing);
        shell.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        return shell;
    }

    public GameObject GetMediumExplosion()
    {
        return GetNext(PoolType.MediumExplosion);
    }

    public GameObject GetSmallExplosion()
    {
        return GetNext(PoolType.SmallExplosion);
    }

    public GameObject GetFootstepPuff()
    {
        return GetNext(PoolType.FootstepPuff);
    }

    public GameObject GetJumpPuff()
    {
        return GetNext(PoolType.JumpPuff);
    }

    public GameObject GetLandPuff()
    {
        return GetNext(PoolType.LandPuff);
    }
}
