/// <summary>
/// States of a match, in the order they normally run. The state machine starts in EnteringScene.
/// </summary>
public enum eGameState
{
    EnteringScene = 0,
    StartAnimation,
    WaitingToStartGame,
    InProgress,
    Paused,
    EndAnimation,
    WaitingPostGame,
    LeavingScene
}
