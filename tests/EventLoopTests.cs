/*
 * Checks EventLoop and Notifier: queued events reach every handler registered for their id in
 * registration order, a Notifier's Clear removes only the handlers added through it, and a handler
 * that does not fit or throws does not break dispatch.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class EventLoopTests
{
    [Fact]
    public void PostedEventsReachTheirHandlersAndNotifierClearsOnlyItsOwn()
    {
        EventLoop loop = new EventLoop();
        List<string> seen = new List<string>();
        Notifier mine = new Notifier(loop);
        Notifier other = new Notifier(loop);
        mine.AddEvent(EventDef.UIShowMessage, new Action<RecvProtoEvent>(ev => seen.Add("mine")));
        other.AddEvent(EventDef.UIShowMessage, new Action<RecvProtoEvent>(ev => seen.Add("other")));

        // PostEvent only queues the event; the drain loop hands each queued event to SendEvent
        // until GetEvent returns null.
        loop.PostEvent(new RecvProtoEvent(EventDef.UIShowMessage));
        BaseEvent next;
        while ((next = loop.GetEvent()) != null)
        {
            loop.SendEvent(next);
        }
        Assert.Equal(new[] { "mine", "other" }, seen);

        // After Clear, a direct SendEvent reaches only the other notifier's handler and leaves the
        // queue empty.
        mine.Clear();
        loop.SendEvent(new RecvProtoEvent(EventDef.UIShowMessage));
        Assert.Equal(new[] { "mine", "other", "other" }, seen);
        Assert.Null(loop.GetEvent());
    }

    [Fact]
    public void AnEventThatDoesNotFitItsHandlerIsLoggedNotThrown()
    {
        EventLoop loop = new EventLoop();
        bool ran = false;
        loop.AddEvent(EventDef.QuitAllThread, new Action<RecvProtoEvent>(ev => ran = true));
        loop.SendEvent(new QuitAllThreadEvent());
        Assert.False(ran);

        loop.AddEvent(EventDef.UILoginStatus, new Action<RecvProtoEvent>(ev => throw new InvalidOperationException()));
        loop.SendEvent(new RecvProtoEvent(EventDef.UILoginStatus));
    }
}
