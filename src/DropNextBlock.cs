/*
 * When the player enters this trigger, asks the GameManager to drop the next block, then turns off
 * its own collider so it fires only once.
 */
using UnityEngine;

public class DropNextBlock : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Player")
        {
            return;
        }

        GameManager.Instance.DropNextBlock();
        this.collider.enabled = false;
    }
}
