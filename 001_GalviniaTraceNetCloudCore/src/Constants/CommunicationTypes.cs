/*
 * Three string constants, each equal to its own name.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class CommunicationTypes
{
    public const string CANbus = nameof(CANbus);
    public const string Wireless = nameof(Wireless);
    public const string Ethernet = nameof(Ethernet);
}
