// Stand-in for MvvmCross.Plugin.Messenger 6 (not served here): the messenger hub with weak or
// strong subscriptions delivered on the publishing thread, the main thread or the thread pool.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }
}

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    /// <summary>Unsubscribes when disposed; keeps the subscribed action alive while it lives.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _disposeMe;
        private readonly object[] _dependentObjects;

        public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
        {
            Id = id;
            _disposeMe = disposeMe;
            _dependentObjects = dependentObjects;
        }

        public Guid Id { get; }

        public void Dispose() => _disposeMe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        // Per message type: subscription id -> delivery (false once a weak action was collected).
        private readonly Dictionary<Type, Dictionary<Guid, Func<object, bool>>> _subscriptions =
            new Dictionary<Type, Dictionary<Guid, Func<object, bool>>>();

        /// <summary>
        /// This stub ignores the tag argument on every subscribe method. MvvmCross stores the tag
        /// with the subscription so that subscriptions can be queried by tag.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, run => run());

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, run =>
            {
                if (Mvx.IoCProvider.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                {
                    dispatcher.RequestMainThreadAction(run);
                }
                else
                {
                    run();
                }
            });

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => Add(deliveryAction, reference, run => Task.Run(run));

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
            => Remove(typeof(TMessage), mvxSubscriptionId.Id);

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            var type = typeof(TMessage) == typeof(MvxMessage) ? message.GetType() : typeof(TMessage);
            KeyValuePair<Guid, Func<object, bool>>[] deliveries;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(type, out var byId))
                {
                    return;
                }
                deliveries = byId.ToArray();
            }
            foreach (var delivery in deliveries)
            {
                if (!delivery.Value(message))
                {
                    Remove(type, delivery.Key);
                }
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> action, MvxReference reference, Action<Action> runner)
        {
            var strong = reference == MvxReference.Strong ? action : null;
            var weak = new WeakReference<Action<TMessage>>(action);
            bool Deliver(object message)
            {
                var target = strong;
                if (target == null && !weak.TryGetTarget(out target))
                {
                    return false;
                }
                runner(() => target((TMessage)message));
                return true;
            }

            var id = Guid.NewGuid();
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var byId))
                {
                    _subscriptions[typeof(TMessage)] = byId = new Dictionary<Guid, Func<object, bool>>();
                }
                byId[id] = Deliver;
            }
            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), action);
        }

        private void Remove(Type type, Guid id)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(type, out var byId))
                {
                    byId.Remove(id);
                }
            }
        }
    }

    /// <summary>Registers the messenger hub as IMvxMessenger (setup loads it).</summary>
    public class Plugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
    }
}
