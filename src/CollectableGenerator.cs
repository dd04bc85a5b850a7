using UnityEngine;

/// <summary>
/// The flags and sounds shared with the collectable generator, which is not in this part of the
/// program.
/// </summary>
public class CollectableGenerator : MonoBehaviour
{
    public static bool destroyAllCollectables;
    public static bool pauseGeneration;
    public static bool difficultyUp;

    public static AudioClip colorPickupSound1;
    public static AudioClip colorPickupSound2;
    public static AudioClip colorPickupSound3;
    public static AudioClip colorPickupResetSound;
}
