using System;

/// <summary>
/// The level countdown. It runs only between Start and Stop, stops at zero and reports completion
/// once.
/// </summary>
public class GameTimer
{
    #region Fields

    private float timeLeft;

    private float initialTime;

    private bool running;

    private bool completed;

    private readonly Action onCompleted;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a stopped timer.
    /// </summary>
    /// <param name="seconds">Starting time, also the initial time.</param>
    /// <param name="onCompleted">Called once when the time runs out.</param>
    public GameTimer(float seconds, Action onCompleted)
    {
        timeLeft = seconds;
        initialTime = seconds;
        this.onCompleted = onCompleted;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Seconds left, never below zero.
    /// </summary>
    public float TimeLeft
    {
        get { return timeLeft; }
    }

    /// <summary>
    /// The level's full time. AddTime does not change it.
    /// </summary>
    public float InitialTime
    {
        get { return initialTime; }
        set { initialTime = value; }
    }

    #endregion

    #region Methods

    public void Start()
    {
        running = true;
    }

    public void Stop()
    {
        running = false;
    }

    /// <summary>
    /// Counts down by dt while running. On reaching zero the timer stops and reports completion,
    /// once per timer.
    /// </summary>
    public void Tick(float dt)
    {
        if (!running || completed)
        {
            return;
        }

        timeLeft -= dt;

        if (timeLeft <= 0f)
        {
            timeLeft = 0f;
            running = false;
            completed = true;

            if (onCompleted != null)
            {
                onCompleted();
            }
        }
    }

    public void AddTime(float seconds)
    {
        timeLeft += seconds;
    }

    #endregion
}
