using System;

/// <summary>
/// This class is used by the finite state machine class, it represents a state transition
/// from an initial state to an end state, and is used as the key for a transition callback.
/// </summary>
public class StateTransition <T> : IEquatable<StateTransition<T>>
{
	private T initialState = default(T);
	private T endState = default(T);

	public StateTransition(T initialState, T endState)
	{
		this.initialState = initialState;
		this.endState = endState;
	}

	#region Properties

	/// <summary>
	/// The state the machine must be in for this transition to apply.
	/// </summary>
	/// <value>The initial state.</value>
	public T InitialState
	{
		get
		{
			return initialState;
		}
	}

	/// <summary>
	/// The state in which the machine must end up after the transition finishes.
	/// </summary>
	public T EndState
	{
		get
		{
			return endState;
		}
	}

	#endregion // Properties

	
	/// <summary>
	/// Through the default comparer, Dictionary lookups use this IEquatable Equals, so a freshly
	/// built transition finds a matching key.
	/// </summary>
	public bool Equals(StateTransition<T> other)
	{
		if (ReferenceEquals(null, other))
		{
			return false;
		}
			
		// compare references now.
		if (ReferenceEquals(this, other))
		{
			return true;
		}
			
		// Check if the member objects match.
		return initialState.Equals(other.InitialState) && endState.Equals(other.EndState);
	}

	/// <summary>
	/// Consistent with Equals on both states. Example: state hashes 1 and 2 give (17*23+1)*23+2 =
	/// 9018. The arithmetic wraps on overflow, and a null state hashes to 0.
	/// </summary>
	public override int GetHashCode()
	{
		if (initialState == null || endState == null)
		{
			return 0;
		}

		int hashingPrime = 17;
		hashingPrime = hashingPrime * 23 + initialState.GetHashCode();
		hashingPrime = hashingPrime * 23 + endState.GetHashCode();

		return hashingPrime;
	}
}
