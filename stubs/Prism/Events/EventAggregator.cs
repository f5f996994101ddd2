// Stand-in for Prism (Prism.Events): events looked up by type, delivered at once, in the order subscribed.
// Every publisher of this program runs on the UI thread, so UIThread delivery is synchronous.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public enum ThreadOption
    {
        UIThread
    }

    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    public class EventAggregator : IEventAggregator
    {
        readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new()
        {
            if (!_events.TryGetValue(typeof(TEvent), out var e))
            {
                e = new TEvent();
                _events.Add(typeof(TEvent), e);
            }
            return (TEvent)e;
        }
    }

    public class PubSubEvent<TPayload>
    {
        readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            _subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            foreach (var subscriber in _subscribers.ToArray())
            {
                subscriber(payload);
            }
        }
    }

    public class PubSubEvent : PubSubEvent<object>
    {
        public void Subscribe(Action action, ThreadOption threadOption)
        {
            Subscribe(payload => action(), threadOption);
        }

        public void Publish()
        {
            Publish(null);
        }
    }
}
