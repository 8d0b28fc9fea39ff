/*
 * A bus message: its type selects the handlers, and data is an optional payload.
 */
namespace Evvezo.Utils.MessageBus
{
    public class Message
    {
        public MessageBusType type;
        public object data;

        public Message(MessageBusType type, object data = null)
        {
            this.type = type;
            this.data = data;
        }
    }
}
