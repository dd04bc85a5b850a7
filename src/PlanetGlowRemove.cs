/*
 * Destroys the GameObject it sits on when SelfDestruct is called; it never calls that method
 * itself.
 */
using UnityEngine;

public class PlanetGlowRemove : MonoBehaviour
{
    public void SelfDestruct()
    {
        Destroy(gameObject);
    }
}
