// Stand-in for NGUI's EventDelegate: a callback that can be kept in a list and run later.
public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        callback();
    }
}
