using UnityEngine;

/// <summary>
/// On the main camera: receives "SetBloom" (1 on, 0 off) and turns the camera's bloom effect on or
/// off.
/// </summary>
public class CameraBloom : MonoBehaviour
{
    public Behaviour bloom;

    void SetBloom(int on)
    {
        bloom.enabled = on == 1;
    }
}
