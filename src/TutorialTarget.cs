/*
 * Breakable tutorial target: BreakTarget spawns its particle effect, then destroys itself.
 */
using UnityEngine;

public class TutorialTarget : MonoBehaviour
{
    public GameObject breakParticle;

    public void BreakTarget()
    {
        Instantiate(breakParticle, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
