using System.Collections.Generic;

/// <summary>
/// Wraps a comparison delegate in an IComparer, for use with sorting methods
/// that require an IComparer instance.
/// </summary>
public class FunctionComparer <ArgumentType> : IComparer<ArgumentType>
{
	public delegate int CompareDelegate(ArgumentType left, ArgumentType right);

	private CompareDelegate compareDelegate;

	#region Functions

	public FunctionComparer(CompareDelegate compareDelegate)
	{
		this.compareDelegate = compareDelegate;
	}

	/// <summary>
	/// Follows IComparer: a negative result puts left first, zero means equal. A null delegate
	/// throws here, not in the constructor.
	/// </summary>
	public int Compare(ArgumentType left, ArgumentType right)
	{
		return compareDelegate(left, right);
	}

	#endregion // Functions
}
