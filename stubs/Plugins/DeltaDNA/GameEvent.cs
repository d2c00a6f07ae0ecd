// Stand-in for the DeltaDNA analytics SDK (DeltaDNA): a named event with parameters.
using System.Collections.Generic;

namespace DeltaDNA
{
    /// <summary>A named analytics event; parameters are added in a chain.</summary>
    public class GameEvent
    {
        public GameEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The parameters in the order they were added.</summary>
        public List<KeyValuePair<string, object>> Parameters { get; } = new List<KeyValuePair<string, object>>();

        public GameEvent AddParam(string key, object value)
        {
            Parameters.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }
    }
}
