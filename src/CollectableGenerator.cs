using UnityEngine;

/// <summary>
/// The collectable generator's shared flags, and its orb sounds handed on to Powerup; the
/// generating itself is not in this part of the program.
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

    public AudioClip pickupSound1;
    public AudioClip pickupSound2;
    public AudioClip pickupSound3;
    public AudioClip pickupResetSound;

    void Awake()
    {
        colorPickupSound1 = pickupSound1;
        colorPickupSound2 = pickupSound2;
        colorPickupSound3 = pickupSound3;
        colorPickupResetSound = pickupResetSound;
    }
}
