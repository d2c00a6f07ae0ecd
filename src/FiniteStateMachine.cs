using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is a finite state machine. It maintains a collection of transitions, linking
/// one state to another, with a given callback that is invoked when the transition is taken.
/// </summary>
public class FiniteStateMachine <T>
{
	private T currentState = default(T);
	/// <summary>
	/// Initialize leaves this unchanged, and Lock overwrites it with the pending target.
	/// </summary>
	private T previousState = default(T);

	private bool locked = false;

	/// <summary>
	/// Holds links of one state to another, with a given function to call once the
	/// transition is commited.
	/// </summary>
	private Dictionary<StateTransition<T>, FSMDelegate> stateTransitions = new Dictionary<StateTransition<T>, FSMDelegate>();
	
	public T CurrentState
	{
		get
		{
			return currentState;
		}
	}

	public T PreviousState
	{
		get
		{
			return previousState;
		}
	}

	/// <summary>
	/// Initialize the specified state.
	/// </summary>
	/// <param name="state">Which state to initialize the state machine with.</param>
	public void Initialize(T state)
	{
		// Sets the state directly, without checking transitions or calling any callback.
		currentState = state;
	}

	/// <summary>
	/// Advance the specified nextState.
	/// </summary>
	/// <param name="nextState">Which state to move to from the current state.</param>
	public void Advance(T nextState)
	{
		// While locked, every Advance is dropped rather than deferred. Only Unlock replays the
		// target stored by Lock.
		if (locked)
		{
			return;
		}

		StateTransition<T> transition = new StateTransition<T>(currentState, nextState);

		FSMDelegate function = null;
		
		// An unregistered transition is ignored silently and the state stays unchanged.
		if (stateTransitions.TryGetValue(transition, out function))
		{
			// preserve the current state
			previousState = currentState;

			currentState = nextState;

			// The callback runs after the state changes, so it already sees the new CurrentState.
			// A null callback is allowed.
			if (function != null)
			{
				function();
			}
		}
	}

	/// <summary>
	/// Registers a state transition, connecting the specified states.
	/// </summary>
	/// <param name="initialState">Initial state of the transition.</param>
	/// <param name="endState">The last state in the transition.</param>
	/// <param name="callback">Function called when the transition is taken.</param>
	public void AddTransition(T initialState, T endState, FSMDelegate callback)
	{
		StateTransition<T> transition = new StateTransition<T>(initialState, endState);

		if (stateTransitions.ContainsKey(transition))
		{
			// nothing happens if a transition already exists; have to remove it first.
			return;
		}

		stateTransitions.Add(transition, callback);
	}

	/// <summary>
	/// Stops the machine from changing states.
	/// </summary>
	/// <param name="newState">State to advance to when unlocked.</param>
	public void Lock(T newState)
	{
		// Remember the state to advance to on unlock.
		previousState = newState;

		// OK, now lock it.
		locked = true;
	}

	/// <summary>
	/// The machine unlocks even when the current state has no registered transition to the stored
	/// target, and then stays where it is. A second Lock before Unlock replaces the target.
	/// </summary>
	public void Unlock()
	{
		// Must unlock regardless.
		locked = false;
		
		// Previous state is assigned on lock.
		Advance(previousState);
	}
}
