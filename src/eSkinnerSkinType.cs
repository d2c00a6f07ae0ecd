/// <summary>
/// Skins the Skinner can add to a character; each is mapped to a skin name in the inspector.
/// </summary>
public enum eSkinnerSkinType
{
    JetBoots = 0,
    PowerArmor,
    SecurityPockets,
    TranquilizerGloves
}
