using UnityEngine;

public class RemoveBlock : MonoBehaviour
{
    void OnTriggerExit(Collider other)
    {
        if(other.tag != "End of block")
        {
            return;
        }

        // The block's whole root hierarchy is destroyed once its end marker leaves this trigger.
        Destroy(other.transform.root.gameObject);
    }
}
