/// <summary>
/// Worlds in the order of GameDatabase.worlds; a value is the world's index in that list and
/// its world-select button index, the name is the world's ID.
/// </summary>
public enum eGameDatabaseWorlds
{
    world_tutorial = 0,
    world_prehistory,
    world_western,
    world_medieval,
    world_pirate,
    world_future,
    world_groovetopia
}
