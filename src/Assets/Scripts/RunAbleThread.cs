/*
 * Base for background workers. The thread is built around Run; Start sets Running and launches it,
 * and Stop clears Running and blocks until Run returns, so Run must keep polling Running.
 */
using System.Threading;

public abstract class RunAbleThread
{
    private readonly Thread _runnerThread;

    protected abstract void Run();

    protected RunAbleThread()
    {
        _runnerThread = new Thread(Run);
    }

    protected bool Running { get; private set; }

    public void Start()
    {
        Running = true;
        _runnerThread.Start();
    }

    public void Stop()
    {
        Running = false;
        _runnerThread.Join();
    }
}
