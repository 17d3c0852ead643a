using System;

/// <summary>
/// Registers a handler of one event type on a notifier.
/// </summary>
public static class INotifierExtensions
{
    public static void AddEvent<T>(this INotifier notifier, int id, Action<T> handler) where T : BaseEvent
    {
        notifier.AddEvent(id, handler);
    }
}
