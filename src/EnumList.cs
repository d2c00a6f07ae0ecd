using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// <para>This class wraps an array of values, using an enum as its indexer.
/// The array can be serialized to the Unity editor,
/// for all data to be modified as the game designers sees fit.</para>
/// </summary>
[Serializable]
public class EnumList <EnumType, ValueType> where EnumType : struct, IComparable, IConvertible, IFormattable
{
	[SerializeField]
	private ValueType[] values = new ValueType[System.Linq.Enumerable.Max(Enum.GetValues(typeof(EnumType)).Cast<int>()) + 1];

	/// <summary>
	/// Length property. Used to get the total length of the array.
	/// </summary>
	/// <value>The length.</value>
	public int Length
	{
		get
		{
			// Reports the serialized array, which the inspector can resize independently of
			// EnumType.
			return values.Length;
		}
	}

	/// <summary>
	/// Coerces desired enum index to value aligned with it. Remember you must
	/// align all enums starting at zero, such as being the first entry.
	/// </summary>
	/// <returns>Value in the array of given type.</returns>
	/// <param name="key">Desired enum value as index.</param>
	public ValueType this  [EnumType key]
	{
		get
		{
			// The enum's underlying value is the index, so members must run from 0 upward. A value
			// past the array throws IndexOutOfRangeException.
			return values[Convert.ToInt32(key)];
		}

		set
		{
			values[Convert.ToInt32(key)] = value;
		}
	}

	/// <summary>
	/// Accesses the values directly by integer index.
	/// </summary>
	/// <param name="key">Key.</param>
	public ValueType this[int key]
	{
		get
		{
			return values[key];
		}

		set
		{
			values[key] = value;
		}
	}
}
