using System.Collections.Generic;

/// <summary>
/// A component whose data a spawner copies to the same component type on the spawned object.
/// </summary>
public interface ICopyable
{
    Dictionary<string, object> GetCopyData();

    void ConsumeCopyData(Dictionary<string, object> copyData);
}
