/// <summary>
/// Two scheduling kinds: Delay is 0 and Static is 1.
/// </summary>
public enum ScheduleType
{
    Delay,
    Static
}
