/*
 * Lists five message categories, numbered zero to four in declaration order.
 */
using System.Runtime.Serialization.Json;
using Utils;

namespace Stats.Decoding
{
	public enum MessageType
	{
		ActionGroup,
		StatUpdateGroup,
		PathingGroup,
		TeamSetup,
		ChatMessage
	}
}
