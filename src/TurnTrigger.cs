/*
 * Turn point: when the player leaves its trigger, it tells the GameManager and then the player
 * animation which way to turn.
 */
using UnityEngine;

public class TurnTrigger : MonoBehaviour
{
    public enum TurnType
    {
        Left,
        Right,
        Half_turn
    }

    public TurnType turnType;

    /// <summary>
    /// Fires on exit, so the turn happens as the player leaves the volume, not as it arrives.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if(other.tag != "Player")
        {
            return;
        }

        GameManager.Instance.Turn(turnType);
        Protagonist.Instance.Turn(turnType);
    }
}
