// Stand-in for the LanteDor.Multiplayer client library: a message as the text sent on the wire.
namespace LanteDor.Multiplayer.Messages
{
    public interface IMessage
    {
        string MessageText { get; }
    }
}
