/// <summary>
/// Phase of the running game mode.
/// </summary>
public enum IngameState { Ready, Play, Pause, Clear, Fail, End }
