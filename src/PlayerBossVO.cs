/*
 * Plays voice lines for the selected character when the referenced boss is defeated or crashes,
 * and offers a taunt line that other code can call. Handlers are attached while enabled and
 * removed on disable.
 */
using UnityEngine;

public class PlayerBossVO : MonoBehaviour
{
    [SerializeField]
    private SoundPlayer soundPlayer;

    [SerializeField]
    private RevisedBossNode bossNode;

    private void OnEnable()
    {
        // Each handler added here is removed in OnDisable, so toggling the component does not
        // stack duplicate handlers.
        bossNode.OnBossDefeated += PlayerBeatBoss;
        bossNode.OnBossCrashed += BossCrash;
    }
    private void OnDisable()
    {
        bossNode.OnBossDefeated -= PlayerBeatBoss;
        bossNode.OnBossCrashed -= BossCrash;
    }

    #region Public Methods

    public void PlayerTauntBoss()
    {
        // Only two characters have lines; any other logs an error and plays nothing.
        switch (GameManager.SelectedCharacter)
        {
            case eGameDatabaseCharacters.character_kiddanger:
                soundPlayer.Play(eSoundTypes.KDTauntBossVO);
                break;
            case eGameDatabaseCharacters.character_captainman:
                soundPlayer.Play(eSoundTypes.CMTauntBossVO);
                break;
            default:
                Debug.LogError("Character Type not supported, please add support for this character.");
                break;
        }
    }

    public void PlayerBeatBoss()
    {
        // Same two-way mapping as the taunt, using the defeat lines.
        switch (GameManager.SelectedCharacter)
        {
            case eGameDatabaseCharacters.character_kiddanger:
                soundPlayer.Play(eSoundTypes.KDBeatBossVO);
                break;
            case eGameDatabaseCharacters.character_captainman:
                soundPlayer.Play(eSoundTypes.CMBeatBossVO);
                break;
            default:
                Debug.LogError("Character Type not supported, please add support for this character.");
                break;
        }
    }

    /// <summary>
    /// Play Boss Battle crash sound.
    /// </summary>
    public void BossCrash()
    {
        // Called through the crash event, so with an unsupported character every crash logs an
        // error.
        switch (GameManager.SelectedCharacter)
        {
            case eGameDatabaseCharacters.character_kiddanger:
                soundPlayer.Play(eSoundTypes.KDBossCrashVO);
                break;
            case eGameDatabaseCharacters.character_captainman:
                soundPlayer.Play(eSoundTypes.CMBossCrashVO);
                break;
            default:
                Debug.LogError("Character Type not supported, please add support for this character.");
                break;
        }
    }

    #endregion
}
