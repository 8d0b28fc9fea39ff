// Stand-in for the LanteDor.Multiplayer client library: a message holding an object's public fields as JSON.
using Newtonsoft.Json;

namespace LanteDor.Multiplayer.Messages
{
    public class JSONMessage : IMessage
    {
        readonly string text;

        public JSONMessage(object data) { text = JsonConvert.SerializeObject(data); }

        public string MessageText { get { return text; } }
    }
}
