using UnityEngine;

public class ActivateObjects : MonoBehaviour
{
    public GameObject[] activate;
    public GameObject[] deactivate;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Player")
        {
            return;
        }

        // All entries must be assigned, because a null entry would throw and skip the remaining
        // objects.
        foreach(var temp in activate)
        {
            temp.SetActive(true);
        }

        foreach(var temp in deactivate)
        {
            temp.SetActive(false);
        }
    }
}
