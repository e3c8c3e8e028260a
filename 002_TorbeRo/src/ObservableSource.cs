using System;
using System.Threading;

/// <summary>
/// Generic license event raiser
/// </summary>
public class ObservableSource
{
    /// <summary>
    /// Event handler implementation
    /// </summary>
    private EventHandler handlers;

    /// <summary>
    /// Subscribes a handler to the event
    /// </summary>
    /// <param name="value">Handler to be added</param>
    public void AddHandler(EventHandler value)
    {
        // Lock-free subscription: the new delegate is built from a snapshot and published with
        // CompareExchange. If another thread changed the field in the meantime, the loop retries
        // with the fresh value, so no concurrent add is lost.
        EventHandler eventHandler;
        var current = handlers;
        do
        {
            eventHandler = current;
            var combination = (EventHandler)Delegate.Combine(eventHandler, value);
            current = Interlocked.CompareExchange(ref handlers, combination, eventHandler);
        } while (current != eventHandler);
    }

    /// <summary>
    /// Unsubscribes a handler from the event
    /// </summary>
    /// <param name="value">Handler to be removed</param>
    public void RemoveHandler(EventHandler value)
    {
        // Same retry loop as AddHandler. Removing a handler that was never added leaves the list
        // unchanged, and the loop exits after one pass.
        EventHandler eventHandler;
        var current = handlers;
        do
        {
            eventHandler = current;
            var combination = (EventHandler)Delegate.Remove(eventHandler, value);
            current = Interlocked.CompareExchange(ref handlers, combination, eventHandler);
        } while (current != eventHandler);
    }

    /// <summary>
    /// Accepts the license validity; raises no event
    /// </summary>
    /// <param name="active">License validity</param>
    public void SetActive(Boolean active)
    {
    }
}
