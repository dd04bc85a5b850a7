/*
 * Shows or hides its GameObject once, in Awake, depending on whether a stored upgrade value is in
 * a list of values.
 */
using UnityEngine;

public class UpgradeBasedActivation : MonoBehaviour
{
    public string upgradeName;
    public int[] upgradeIfValues;
    public bool deactivate;

    void Awake()
    {
        bool active = false;

        int upgradeValue = PlayerData.GetUpgrade(upgradeName, 0);

        // A match with any listed value makes "active" true; an empty list never matches.
        foreach(var value in upgradeIfValues)
        {
            if(upgradeValue != value)
            {
                continue;
            }

            active = true;
            break;
        }

        // deactivate inverts the result, so the object is hidden exactly when the stored value
        // matches.
        gameObject.SetActive(deactivate ? !active : active);
    }
}
