/*
 * Tutorial trigger zone: when a collider tagged Player enters, the zone's state selects one
 * TutorialManager switch to call, turning weapons, grenades, jumping or wall sliding on or off.
 * Other colliders are ignored, and each new entry applies the switch again.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public Trigger state;

	void OnTriggerEnter2D (Collider2D collision)
    {
		if (collision.tag == "Player")
        {
            switch (state)
            {
                case Trigger.WeaponsOn:
                    // The manager is looked up on every entry rather than cached, so the scene
                    // must contain a TutorialManager when the player arrives.
                    FindObjectOfType<TutorialManager>().TurnOnWeapons();
                    break;

                case Trigger.WeaponsOff:
                    FindObjectOfType<TutorialManager>().TurnOffWeapons();
                    break;

                case Trigger.GrenadesOn:
                    FindObjectOfType<TutorialManager>().AllowGrenades();
                    break;

                case Trigger.GrenadesOff:
                    FindObjectOfType<TutorialManager>().RemoveGrenades();
                    break;

                case Trigger.JumpOn:
                    FindObjectOfType<TutorialManager>().AllowJump();
                    break;

                case Trigger.JumpOff:
                    FindObjectOfType<TutorialManager>().DisableJump();
                    break;

                case Trigger.SlideOn:
                    FindObjectOfType<TutorialManager>().EnableWallSlide();
                    break;

                case Trigger.SlideOff:
                    FindObjectOfType<TutorialManager>().DisableWallSlide();
                    break;
            }
        }
	}

    /// <summary>
    /// Each value maps to exactly one manager call in OnTriggerEnter2D.
    /// </summary>
    public enum Trigger
    {
        WeaponsOn,
        WeaponsOff,
        GrenadesOn,
        GrenadesOff,
        JumpOn,
        JumpOff,
        SlideOn,
        SlideOff,
    }
}
