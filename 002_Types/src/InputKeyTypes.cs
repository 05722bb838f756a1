/*
 * Integer ids for input actions, kept as constants in a class rather than an enum.
 */
namespace Types
{
    public class InputKeyTypes
    {
        /// <summary>
        /// The ids are neither contiguous nor in listed order: no constant here takes 0, 2 or 5,
        /// and SelectVertical (1) comes after SelectHorizontal (4).
        /// </summary>
        public const int SelectHorizontal = 4;
        public const int SelectVertical = 1;

        public const int MainAction = 3;
        public const int SecondaryAction = 6;
        public const int CancelAction = 7;
        public const int MainMouseAction = 8;
        public const int CancelMouseAction = 9;
        public const int TriggerLeftAction = 10;
        public const int TriggerRightAction = 11;
        public const int TriggerInformation = 12;
        public const int HelpAction = 13;
    }
}
