using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI references of one world button on the world select screen.
/// </summary>
[Serializable]
public class WorldButtonData
{
    public Button Button;

    public Animator animator;

    public Image LockImage;

    public Text UnlockCountText;
}
