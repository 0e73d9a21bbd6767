/// <summary>
/// Eight difficulty steps, D1 to D8, valued 0 to 7.
/// </summary>
public enum PatternDifficult
{
    D1,
    D2,
    D3,
    D4,
    D5,
    D6,
    D7,
    D8
}
