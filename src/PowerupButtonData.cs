using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI references of one powerup button on the powerup select screen.
/// </summary>
[Serializable]
public class PowerupButtonData
{
    public RectTransform rectTransform;

    public Button Button;

    public Text CostText;

    public Image CheckImage;

    public Image IconImage;

    public Image CoinImage;

    public Outline OutlineComponent;
}
