// Stand-in for the Utage visual-novel engine: written from what src/ calls, not from the package's code.
// No scenario runs; the engine records and prints the label it would play.
using UnityEngine;

namespace Utage
{
    // Project settings asset; the scripts only hold a reference to it.
    public class CustomProjectSetting : Object
    {
    }

    public class AdvEngine : MonoBehaviour
    {
        public bool IsStarted { get; private set; }

        // The label last played, or null.
        public string CurrentLabel { get; private set; }

        public void StartGame()
        {
            IsStarted = true;
            Debug.Log("AdvEngine: start game");
        }

        public void JumpScenario(string label)
        {
            CurrentLabel = label;
            Debug.Log("AdvEngine: play scenario " + label);
        }
    }
}
