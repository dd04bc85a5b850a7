/*
 * Starts the music through MusicPulse when the player enters this trigger, on every entry.
 */
using UnityEngine;

public class StartMusic : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Player")
        {
            return;
        }

        MusicPulse.StartMusic();
    }
}
