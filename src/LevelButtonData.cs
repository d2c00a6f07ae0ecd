using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI references of one level button on the level select screen.
/// </summary>
[Serializable]
public class LevelButtonData
{
    public Button Button;

    public Animator animator;

    public GameObject levelObject;

    public GameObject bossObject;

    public Text TitleText;

    public Text UnlockCountText;

    public Image LevelLockImage;

    public Image UnlockCountImage;

    public UIEmblems Emblems;
}
