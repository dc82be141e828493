/// <summary>
/// Represents all possible states of an object in HyperV Service.
/// Actual ID's of these states could be different; this enum is just to represent those states in code/UX
/// </summary>
public enum VMState
{
    Undefined = 0,
    Unknown = 1,
    Enabled = 2,
    Disabled = 3,
    Paused = 4,
    Suspended = 5,
    Starting = 6,
    Snapshotting = 7,
    Saving = 8,
    Stopping = 9,
    Pausing = 10,
    Resuming = 11,
    Saved = 12
};
