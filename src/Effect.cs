/*
 * Plays a particle effect and, once its particles stop after a Play call, returns its game object
 * to the pool it was bound to.
 */
using UnityEngine;

public class Effect : MonoBehaviour, IPoolable
{
    [SerializeField] private ParticleSystem particles;

    private Pool pool;

    private bool hasBeenPlayed = false;

    Pool IPoolable.Pool
    {
        get
        {
            return pool;
        }
        set
        {
            pool = value;
        }
    }

    void Update()
    {
        // Without the flag, an effect whose particles start stopped would return itself before
        // ever playing.
        if (particles.isStopped && hasBeenPlayed)
        {
            Stop();
            pool.Return(gameObject);
        }
    }

    void IPoolable.Bind(Pool pool)
    {
        this.pool = pool;
    }

    void IPoolable.Reset()
    {
        Stop();
    }

    public void Play()
    {
        hasBeenPlayed = true;
        particles.Play();
    }

    public void Stop()
    {
        particles.Stop();
    }
}
