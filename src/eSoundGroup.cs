/// <summary>
/// Sound groups in the order of SoundGroupDatabase.soundGroups. Master owns the master mixer
/// parameters; songs name their group (Music, or UI for menu music that plays over a pause).
/// </summary>
public enum eSoundGroup
{
    Master = 0,
    Gameplay,
    VoiceOver,
    Stingers,
    Music,
    UI
}
