/// <summary>
/// Once no block set is left, the run speeds up by increaseBy every everyDifficulty cylinders.
/// </summary>
[System.Serializable]
public class SpeedIncrement
{
    public int everyDifficulty = 1;
    public float increaseBy;
}
