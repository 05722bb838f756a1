/*
 * Carries the result of a game check or action, with a success flag, an optional message and a
 * result type; it can also carry a value the caller sets after construction.
 */
using Types;

namespace Events
{
    public class GameEvent
    {
        public readonly bool Successful;
        public readonly string Message;
        public readonly GameEventType Type;
        /// <summary>
        /// Stays 0 unless set after construction; the gym purchase uses it to return the applied
        /// health boost.
        /// </summary>
        public int Value;
        
        public GameEvent(bool successful)
        {
            Successful = successful;
            Type = GameEventType.None;
        }

        public GameEvent(bool successful, GameEventType type)
        {
            Successful = successful;
            Type = type;
        }

        public GameEvent(bool successful, string message, GameEventType type)
        {
            Successful = successful;
            Message = message;
            Type = type;
        }

        public override string ToString()
        {
            return Successful ? "Event was successful" : $"Event failed with message {Message}";
        }
    }
}
