/// <summary>
/// Levels as one running index over the levels of every world in GameDatabase order; the name
/// is the level's ID. None lies outside that range and marks no level.
/// </summary>
public enum eGameDatabaseLevels
{
    level_tutorial = 0,
    level_prehistory01,
    level_prehistory02,
    level_prehistory03,
    level_prehistoryBoss,
    level_western01,
    level_western02,
    level_western03,
    level_westernBoss,
    level_medieval01,
    level_medieval02,
    level_medieval03,
    level_medievalBoss,
    level_pirate01,
    level_pirate02,
    level_pirate03,
    level_pirateBoss,
    level_future01,
    level_future02,
    level_future03,
    level_futureBoss,
    level_groovetopia01,
    level_groovetopia02,
    level_groovetopia03,
    level_groovetopiaBoss,
    None = -1
}
