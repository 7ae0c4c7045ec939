/// <summary>
/// Timed task kinds handed to ManagerGame.SetObjective to drive scoring.
/// </summary>
public enum SpecialObjective
{
    None = 0,
    HoldRight = 1,
    HoldLeft = 2,
    HoldGaze = 3,
    LookAway = 4,
}
