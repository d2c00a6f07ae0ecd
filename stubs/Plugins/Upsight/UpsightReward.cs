// Stand-in for the Upsight marketing SDK (Upsight): a reward granted by a billboard (rewarded ad).
/// <summary>A reward: the billboard scope it came from, the product and its quantity.</summary>
public class UpsightReward
{
    public string billboardScope;
    public int quantity;
    public string productIdentifier;
}
