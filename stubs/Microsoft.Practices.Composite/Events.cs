// Stand-in for Microsoft.Practices.Composite.Events and .Presentation.Events: the event aggregator
// holds one event of each type; an event hands each published payload to its subscribers.
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}

namespace Microsoft.Practices.Composite.Presentation.Events
{
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (this.events)
            {
                EventBase existing;
                if (!this.events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    this.events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private class Subscription
        {
            public SubscriptionToken Token;
            public Action<TPayload> Action;
            public ThreadOption Thread;
            public Predicate<TPayload> Filter;
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return this.Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return this.Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return this.Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            Subscription subscription = new Subscription { Token = new SubscriptionToken(), Action = action, Thread = threadOption, Filter = filter };
            lock (this.subscriptions)
            {
                this.subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (this.subscriptions)
            {
                this.subscriptions.RemoveAll(s => s.Action == action);
            }
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (this.subscriptions)
            {
                this.subscriptions.RemoveAll(s => s.Token == token);
            }
        }

        public void Publish(TPayload payload)
        {
            Subscription[] current;
            lock (this.subscriptions)
            {
                current = this.subscriptions.ToArray();
            }
            foreach (Subscription subscription in current)
            {
                if (subscription.Filter != null && !subscription.Filter(payload))
                {
                    continue;
                }
                Subscription s = subscription;
                if (s.Thread == ThreadOption.UIThread && Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => s.Action(payload)));
                }
                else if (s.Thread == ThreadOption.BackgroundThread)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(o => s.Action(payload));
                }
                else
                {
                    s.Action(payload);
                }
            }
        }
    }
}
