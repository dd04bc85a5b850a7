/*
 * Damage source that hands itself to the GameManager when the player enters its trigger, carrying
 * its damage and affectProgress values for that call to read.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public int damage = 10;
    public float affectProgress = 0.5f;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Player")
        {
            return;
        }

        GameManager.Instance.HitObstacle(this);
    }
}
