/// <summary>
/// Something that can be destroyed by game rules, for example by a kill zone.
/// </summary>
public interface IDestructible
{
    void Destroy();
}
