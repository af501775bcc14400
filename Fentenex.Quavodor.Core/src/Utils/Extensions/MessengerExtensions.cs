using MvvmCross.Plugin.Messenger;

namespace Fentenex.Quavodor.Core.Utils.Extensions
{
    public static class MessengerExtensions
    {
        /// <summary>
        /// Ends the subscription of the token; a null token is skipped.
        /// </summary>
        public static void RemoveMessage<TMessage>(this IMvxMessenger messenger, MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            if (token != null)
            {
                messenger.Unsubscribe<TMessage>(token);
            }
        }
    }
}
