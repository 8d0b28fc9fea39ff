/*
 * Routes messages by type: Subscribe appends a handler to its type's list, creating the list on
 * first use, Unsubscribe removes one handler, and the static Annouce calls each handler listed for
 * the message's type in subscription order.
 */
using System;
using System.Collections.Generic;

namespace Evvezo.Utils.MessageBus
{
    /// <summary>
    /// Hands each announced message to the handlers subscribed to its type.
    /// </summary>
    public class MessageBus : SingletonMono<MessageBus>
    {
        private readonly Dictionary<MessageBusType, List<Action<Message>>> handlers = new Dictionary<MessageBusType, List<Action<Message>>>();

        public void Subscribe(MessageBusType type, Action<Message> handler)
        {
            List<Action<Message>> list;
            if (!handlers.TryGetValue(type, out list))
            {
                list = new List<Action<Message>>();
                handlers[type] = list;
            }
            // Duplicates are kept, so a handler subscribed twice runs twice per message.
            list.Add(handler);
        }

        public void Unsubscribe(MessageBusType type, Action<Message> handler)
        {
            List<Action<Message>> list;
            if (handlers.TryGetValue(type, out list))
            {
                list.Remove(handler);
            }
        }

        public static void Annouce(Message message)
        {
            List<Action<Message>> list;
            if (Instance.handlers.TryGetValue(message.type, out list))
            {
                // Iterates a copy so handlers may subscribe or unsubscribe mid-call; such changes
                // apply from the next message.
                foreach (Action<Message> handler in list.ToArray())
                {
                    handler(message);
                }
            }
        }
    }
}
