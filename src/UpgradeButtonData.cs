using System;
using UnityEngine.UI;

/// <summary>
/// UI references of one upgrade button in the store; button i shows upgrade i.
/// </summary>
[Serializable]
public class UpgradeButtonData
{
    public Text CostText;

    public Image CheckImage;

    public Image IconImage;

    public Image CoinImage;
}
