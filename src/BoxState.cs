/// <summary>
/// State of a box slot: empty, waiting, counting down to open, or ready to take.
/// </summary>
public enum BoxState { EMPTY, READY, OPENING, OPENED }
