/*
 * Holds no decoded fields; its constructor does nothing.
 */
namespace Stats.Messages
{
    class PathingMessage
    {
        public PathingMessage()
        { }
    }
}
