using Types;

namespace Inputs
{
    /// <summary>
    /// The Rewired action ids the controllers ask for (the axes are 4 and 1, see InputKeyTypes).
    /// </summary>
    public static class PlayerAction
    {
        public const int Choose = InputKeyTypes.MainAction;
        public const int Pause = InputKeyTypes.CancelAction;
        public const int HoverEvent = InputKeyTypes.MainMouseAction;
        public const int MoveUp = InputKeyTypes.TriggerLeftAction;
        public const int MoveDown = InputKeyTypes.TriggerRightAction;
        public const int Log = InputKeyTypes.TriggerInformation;
        public const int OpenTutorial = InputKeyTypes.HelpAction;
    }
}
