/// <summary>
/// Pairs an execution delegate with a predicate and a lifetime. Can be reassigned via Reset.
/// </summary>
/// <remarks>
/// Review TimedCommandQueue for specific usage of this class.
/// </remarks>
public class TimedCommand
{
	#region Variables

	private ExecutionDelegate execution;
	private PredicateDelegate predicate;
	private float lifetime;

	#endregion // Variables

	#region Functions

	/// <summary>
	/// Leaves both delegates null and lifetime at 0, so IsAlive stays false until Reset is called.
	/// </summary>
	public TimedCommand()
	{
		// blank constructor for pooling.
	}

	public TimedCommand(ExecutionDelegate execution, PredicateDelegate predicate, float lifetime)
	{
		Reset(execution, predicate, lifetime);
	}

	/// <summary>
	/// Returns true if command is to stay in the queue for longer, false if not.
	/// </summary>
	public bool IsAlive
	{
		get
		{
			// The test is strictly positive: a lifetime of 1.0 decremented by 0.25 four times
			// reaches 0 and is no longer alive.
			return lifetime > 0.0f;
		}
	}

	/// <summary>
	/// Overrides execution method, predicate and lifetime.
	/// </summary>
	/// <param name="execution">Execution.</param>
	public void Reset(ExecutionDelegate execution, PredicateDelegate predicate, float lifetime)
	{
		this.execution = execution;
		this.predicate = predicate;
		this.lifetime = lifetime;
	}

	public void DecrementLifetime(float decrement)
	{
		lifetime -= decrement;
	}

	public bool CanExecute()
	{
		// A null predicate or execution delegate throws NullReferenceException when it is invoked.
		return predicate();
	}

	public void Execute()
	{
		execution();
	}

	#endregion // Functions
}
