/// <summary>
/// Kinds of monkey in unlock order: ProgressManager indexes the shop buttons by these values and
/// casts its unlock step to them.
/// </summary>
public enum MonkeyType
{
    Basic, Gun, Cyber, Lazy, Enforcer, Thief, Nuke
}
