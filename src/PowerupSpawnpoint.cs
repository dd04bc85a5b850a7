/*
 * A marker component for a powerup spawn point; it holds only its fall speed.
 */
using UnityEngine;

public class PowerupSpawnpoint : MonoBehaviour
{
    public float fallSpeed;
}
