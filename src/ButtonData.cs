using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sprites of a toggle button in one of its settings: the sprite state and the default sprite.
/// </summary>
[Serializable]
public class ButtonData
{
    public SpriteState states;

    public Sprite defaultState;
}
