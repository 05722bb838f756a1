using UnityEngine;

namespace Tests
{
    public class TestResults
    {
        public readonly bool WasSuccessful;
        public readonly string Message;

        public TestResults(bool wasSuccessful, string message)
        {
            WasSuccessful = wasSuccessful;
            Message = message;
        }

        public void OutputResults()
        {
            if (WasSuccessful)
            {
                Debug.Log(Message);
            }
            else
            {
                Debug.LogError(Message);
            }
        }
    }
}
