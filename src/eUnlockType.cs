/// <summary>
/// How a database entry is unlocked. UnlockByDefault is the first member, which the inspector
/// attributes pass as the data type of their conditions.
/// </summary>
public enum eUnlockType
{
    UnlockByDefault = 0,
    UnlockByPurchase,
    UnlockByFlag,
    UnlockByEmblem,
    UnlockByWorldEmblem,
    WorldSpecificUnlockByEmblem
}
