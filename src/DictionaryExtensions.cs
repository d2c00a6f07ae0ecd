/*
 * Adds a key only when it is absent, so an existing value is never overwritten.
 */
using System.Collections.Generic;

public static class DictionaryExtensions
{
	public static void AddIfNotPresent<Key, Value>(this Dictionary<Key, Value> dic, Key key, Value value = default(Value))
	{
		if (!dic.ContainsKey(key))
		{
			dic.Add(key, value);
		}
	}
}
