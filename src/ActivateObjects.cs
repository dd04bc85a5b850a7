/*
 * On each entry of a collider tagged "Player", switches on every object in one list and then
 * switches off every object in the other.
 */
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

        foreach(var obj in activate)
        {
            obj.SetActive(true);
        }

        // Runs after the activate loop, so an object listed in both arrays ends up inactive;
        // nothing disables the trigger, so each later entry repeats both loops.
        foreach(var obj in deactivate)
        {
            obj.SetActive(false);
        }
    }
}
