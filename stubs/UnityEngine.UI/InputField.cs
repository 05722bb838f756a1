// Stand-in for UnityEngine.UI.InputField: the text a user typed (the console's set command types it).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
