/*
 * Returns to the level-select scene after a boss battle, whether it was won or lost.
 */
using UnityEngine;

public sealed class DebugBossBattle : MonoBehaviour
{
    public void OnWinBossBattle()
    {
        LevelManager.Instance.LoadLevel(eScene.LevelSelect);
    }

    public void OnLoseBossBattle()
    {
        LevelManager.Instance.LoadLevel(eScene.LevelSelect);
    }
}
