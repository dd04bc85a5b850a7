using UnityEngine;

/// <summary>
/// A shared material whose colour MusicPulseApply pulses, starting from the colour it had.
/// </summary>
[System.Serializable]
public class SharedMaterialColor
{
    public Material sharedMat;
    public string colorProperty;
    public float minAmount;
    public float applyFactor;

    private bool colorRead;
    private Color origColor;

    // Read from the material once, before the first change.
    public Color originalColor
    {
        get
        {
            if(!colorRead)
            {
                origColor = sharedMat.GetColor(colorProperty);
                colorRead = true;
            }
            return origColor;
        }
    }
}
