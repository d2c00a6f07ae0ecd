using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI references of one character button; the button index is the character's enum value.
/// </summary>
[Serializable]
public class CharacterButtonData
{
    public Animator animator;

    public Image CheckImage;

    public Image UnlockCountImage;

    public Image LockImage;

    public Text UnlockCountText;
}
