/**
 * Keeps track of player's state data for the duration of a game (play through of a level).
 */
public class PlayerState
{
    /// <summary>
    /// Set once in the constructor and never replaced.
    /// </summary>
    PlayerController playerController;

    public PlayerState(PlayerController playerController)
    {
        this.playerController = playerController;
    }

    #region Properties
    public PlayerController PlayerController
    {
        get { return playerController; }
    }
    #endregion
}
