using UnityEngine;

/// <summary>
/// One block of the tower: what may drop after it, and the spin the player gives it while inside.
/// </summary>
public class BlockHolder : MonoBehaviour
{
    public bool isCylinder;
    public int nextBlockSeriesLength;
    public Transform[] preferredNextBlocks;
    public Transform[] preferredFinalBlocks;
    public bool spawnMyPreferredOnly;
    public Powerup.PickupColor progressColor;
    public float[] spawnRotations;
    public Transform nextBlockSpawnPoint;
    public bool stopPowerups;
    public bool increaseDifficulty;
    public float progressAmount = 1f;

    private bool selected;

    void Update()
    {
        // The track moves down past the player, who stays where he is.
        transform.Translate(GameManager.Instance.runVelocity, Space.World);
    }

    /// <summary>
    /// A quarter turn a press for an ordinary block; a cylinder turns steadily while held.
    /// </summary>
    public void Spin(bool right)
    {
        if(!selected)
        {
            return;
        }

        float angle = isCylinder ? 180f * Time.deltaTime : 90f;
        transform.rotation = transform.rotation * Quaternion.Euler(0f, right ? angle : -angle, 0f);
    }

    public void SetSelected(bool isSelected)
    {
        selected = isSelected;
    }
}
