/*
 * A serializable holder for the player's damage and death sound clips.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSounds
{
    public AudioClip damage;
    public AudioClip death;
}
