using System.Collections.Generic;

/// <summary>
/// Runs queued commands in order while their predicates pass, and drops any command that outlives
/// its lifetime. No more than MaxQueuedCommands commands are ever allocated.
/// </summary>
public class TimedCommandQueue
{
	#region Consts

	/// <summary>
	/// This is the starting size of the object pool to avoid excess allocations.
	/// </summary>
	private const int PooledCommandStartSize = 5;

	/// <summary>
	/// Maximum number of commands queued before we start overwriting them.
	/// </summary>
	private const int MaxQueuedCommands = 10;

	/// <summary>
	/// This is the number of commands allocated at once when extra commands are needed.
	/// </summary>
	private const int PoolChunkSize = 1;

	#endregion // Consts

	#region Variables

	/// <summary>
	/// How long the commands allocated in this instance of the pool should stay in the queue.
	/// </summary>
	private float commandLifetime = 0.0f;

	/// <summary>
	/// List of commands available to be re-used.
	/// </summary>
	private List<TimedCommand> pooledCommands = new List<TimedCommand>();

	/// <summary>
	/// List of commands ready to be executed by Update(deltaTime) method.
	/// </summary>
	private List<TimedCommand> queuedCommands = new List<TimedCommand>();

	/// <summary>
	/// Commands to remove from the queued commands list after each update call. 
	/// </summary>
	private List<TimedCommand> removalListCache = new List<TimedCommand>();

	#endregion // Variables

	#region Functions

	/// <summary>
	/// How long till we destroy the command?
	/// </summary>
	/// <param name="lifetime">Lifetime.</param>
	public TimedCommandQueue(float lifetime)
	{
		ChangeLifetime(lifetime);
		InitializePool();
	}

	/// <summary>
	/// Changes how long commands stay on the queue pool.
	/// </summary>
	/// <param name="lifetime">Lifetime.</param>
	public void ChangeLifetime(float lifetime)
	{
		// Applies only to commands registered afterwards. Commands already queued keep their
		// remaining lifetime.
		commandLifetime = lifetime;
	}

	/// <summary>
	/// Queues a command for execution.
	/// </summary>
	public void RegisterCommand(ExecutionDelegate execution, PredicateDelegate predicate)
	{
		// At the cap, the front command is reused and moved to the back, so the queue stays at 10
		// and its old delegates never run.
		if (queuedCommands.Count == MaxQueuedCommands)
		{
			// Overwrite oldest command that has not been executed yet.
			// This isn't the oldest command in the master list, just the thing
			// waiting to execute the longest.
			TimedCommand command = queuedCommands[0];
			queuedCommands.RemoveAt(0);
			queuedCommands.Add(command);
			command.Reset(execution, predicate, commandLifetime);
			return;
		}

		// Acquire command from pool, allocate more objects if needed.
		TimedCommand comm = RequestCommand();
		comm.Reset(execution, predicate, commandLifetime);
		queuedCommands.Add(comm);
	}

	/// <summary>
	/// Reduces command lifetimes, resolves executions in order of oldest commands first, then recycles finished commands.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public void Update(float deltaTime)
	{
		removalListCache.Clear();

		// manage command lifetimes first, to prevent fast growing queues from updating their executions, then
		// being reset by ManageCommandLifetimes before they could update.
		ManageCommandLifetimes(deltaTime);

		// Determine executions of the most recent commands.
		DetermineCommandExecution();

		// clear all commands from removal list to recycle back into pool.
		for (int i = 0; i < removalListCache.Count; i++)
		{
			// A command can be listed twice, both expired and executed in one update. Remove
			// succeeds only the first time, so the command returns to the pool once.
			if (queuedCommands.Remove(removalListCache[i]))
			{
				pooledCommands.Add(removalListCache[i]);
			}
		}
	}

	/// <summary>
	/// Executes queued commands in order, stopping at the first command whose predicate fails.
	/// Executed commands are marked for removal.
	/// </summary>
	public void DetermineCommandExecution()
	{
		// Evaluate which state we should be in on next update.
		for (int i = 0; i < queuedCommands.Count; i++)
		{
			// A command that expired this update is still in the list here, so it can still run
			// before it is removed.
			if (!queuedCommands[i].CanExecute())
			{
				// Not all updates can be processed in order.
				// Only the oldest updates will be guaranteed to be processed.
				break;
			}

			queuedCommands[i].Execute();
			removalListCache.Add(queuedCommands[i]);
		}
	}

	private void InitializePool()
	{
		// Additional commands will be created when needed exclusively.
		for (int i = 0; i < PooledCommandStartSize; i++)
		{
			pooledCommands.Add(new TimedCommand());
		}
	}

	private void ManageCommandLifetimes(float deltaTime)
	{
		// Manage command lifetimes.
		for (int i = 0; i < queuedCommands.Count; i++)
		{
			// Decrement lifetime.
			queuedCommands[i].DecrementLifetime(deltaTime);

			// Delete commands that are too old.
			if (!queuedCommands[i].IsAlive)
			{
				// Only marked here. Removal waits until both loops finish, so list indices stay
				// valid while they iterate.
				removalListCache.Add(queuedCommands[i]);
			}
		}
	}

	private TimedCommand RequestCommand()
	{
		// Growth happens only when the pool is empty, and then fewer than 10 commands are queued,
		// so the total never exceeds MaxQueuedCommands.
		if (pooledCommands.Count == 0)
		{
			// Allocate more, too many commands not resolving in time.
			for (int i = 0; i < PoolChunkSize; i++)
			{
				pooledCommands.Add(new TimedCommand());
			}
		}

		// Taking from the front is arbitrary, since Reset overwrites every field.
		TimedCommand ret = pooledCommands[0];
		pooledCommands.RemoveAt(0);
		return ret;
	}

	#endregion // Functions
}
