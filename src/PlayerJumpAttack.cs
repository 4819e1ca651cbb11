/*
 * Detects stomps. Every physics step it casts three short downward rays from just under the parent
 * player's box collider, at its left edge, centre and right edge, against playerLayers. The first
 * hit, if any, goes to HitSomething. That method hits a turkey or kills an eligible player only
 * while this player is falling and not invincible, then bounces this player upward.
 * numberOfConcurrentAttacks counts stomps since the player was last grounded, and reaching two
 * unlocks a Steam achievement.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerJumpAttack : MonoBehaviour
{
    GravityManager gravityManager;
    Player player;
    public LayerMask playerLayers;

    PersistentGameManager gameManager;
    LevelManager levelManager;
    StatsManager statsManager;

    BoxCollider2D boxCollider;

    float bottom;
    float left;
    float right;
    float center;

    List<RaycastHit2D> hits;
    public int numberOfConcurrentAttacks;

    private void Start()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        statsManager = FindObjectOfType<StatsManager>();
        levelManager = FindObjectOfType<LevelManager>();
        gravityManager = FindObjectOfType<GravityManager>();
        player = GetComponentInParent<Player>();

        boxCollider = player.transform.gameObject.GetComponent<BoxCollider2D>();

        // Edges are in the collider's local space, and bottom sits 0.05 below the collider's lower
        // edge so the rays start just outside it. Example: offset (0, 0) and size (1, 2) give
        // bottom -1.05, left -0.5 and right 0.5.
        bottom = boxCollider.offset.y - boxCollider.size.y/2 -0.05f;
        left = boxCollider.offset.x - boxCollider.size.x / 2;
        right = boxCollider.offset.x + boxCollider.size.x / 2;
    }
    private void FixedUpdate()
    {
        // The centre point under the player.
        Vector3 bottomPoint = player.transform.TransformPoint(new Vector3((left + right) / 2, bottom, 0));
        Vector3 leftPoint = player.transform.TransformPoint(new Vector3(left, bottom, 0));
        Vector3 rightPoint = player.transform.TransformPoint(new Vector3(right, bottom, 0));
        // Hits are collected left, right, then centre, and only the first is handled, so one step
        // affects at most one target.
        hits = new List<RaycastHit2D>();

        if (player.grounded)
        {
            // Reset on the ground, so the count covers a single stretch in the air.
            numberOfConcurrentAttacks = 0;
        }

        RaycastHit2D _hitLeft = Physics2D.Raycast(leftPoint, Vector2.down, 0.1f, playerLayers);
        RaycastHit2D _hitBottom = Physics2D.Raycast(bottomPoint, Vector2.down, 0.1f, playerLayers);
        RaycastHit2D _hitRight = Physics2D.Raycast(rightPoint, Vector2.down, 0.1f, playerLayers);

        if (_hitLeft)
        {
            hits.Add(_hitLeft);
        }
        if (_hitRight)
        {
            hits.Add(_hitRight);
        }

        if (_hitBottom)
        {
            hits.Add(_hitBottom);
        }

        for (int i = 0; i < hits.Count; i++)
        {
            if (hits[i])
            {
                HitSomething(hits[i]);
                break;
            }
        }


        // Two stomps before touching the ground unlock the achievement.
        if (numberOfConcurrentAttacks == 2)
        {
            FindObjectOfType<SteamIntegration>().UnlockAchievement(SteamIntegration.Achievements.ACH_HEAD_JUMPER);
        }

    }
    /// <summary>
    /// Turkeys are always hit. Players are killed when friendly fire is on; otherwise only when
    /// their team, looked up by player number in gameManager.players, differs. Each stomp sets
    /// upward velocity to maxJumpVelocity, so the falling check blocks further stomps until this
    /// player falls again.
    /// </summary>
    void HitSomething(RaycastHit2D hit)
    {
        if (levelManager.gameStarted)
        {


            if (hit.transform.tag == "Player" || hit.transform.tag == "Turkey")
            {
                if (player.velocity.y < 0 && !player.isInvincible)
                {
                    if (hit.transform.tag == "Turkey")
                    {
                        statsManager.saveData.numberOfHeadKills += 1;
                        numberOfConcurrentAttacks++;

                        hit.transform.gameObject.GetComponent<Turkey>().TakeHit(player.playerNumber);

                        player.velocity.y = gravityManager.maxJumpVelocity;
                    }

                    if (gameManager.friendlyFireAllowed)
                    {
                        if (hit.transform.tag == "Player" && player.velocity.y < 0 && !hit.collider.gameObject.GetComponent<Player>().isInvincible)
                        {
                            statsManager.saveData.numberOfHeadKills += 1;
                            numberOfConcurrentAttacks++;
                            statsManager.TrackStat(player.playerNumber, StatsManager.StatType.HeadKill);
                            hit.collider.gameObject.GetComponent<Player>().Die(false);
                            player.velocity.y = gravityManager.maxJumpVelocity;
                        }
                    }
                    else if (hit.transform.tag == "Player")
                    {
                        if (gameManager.players[hit.collider.gameObject.GetComponent<Player>().playerNumber].team != gameManager.players[player.playerNumber].team)
                        {
                            if (!hit.collider.gameObject.GetComponent<Player>().isInvincible)
                            {
                                statsManager.saveData.numberOfHeadKills += 1;
                                numberOfConcurrentAttacks++;
                                statsManager.TrackStat(player.playerNumber, StatsManager.StatType.HeadKill);
                                hit.collider.gameObject.GetComponent<Player>().Die(false);
                                player.velocity.y = gravityManager.maxJumpVelocity;
                            }
                        }
                    }
                }
            }
        }
    }
}
