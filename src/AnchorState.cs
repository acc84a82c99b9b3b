/// <summary>
/// A new anchor starts as Grabbed, so it can be highlighted as the next grab and reset once passed.
/// </summary>
public enum AnchorState
{
    Grabbed,
    Grabbing,
    NextGrab
}
