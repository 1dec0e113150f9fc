/*
 * Starts the Utage AdvEngine when the scene starts, then jumps to the scenario label
 * TitleScreenManager returns if that label is non-empty; otherwise the engine just starts.
 */
using Utage;
using UnityEngine;

public class ScenarioManager : MonoBehaviour
{
    public AdvEngine advEngine;

    void Start()
    {
        if (advEngine != null)
        {
            string scenarioLabel = TitleScreenManager.GetScenarioLabel();
            if (!string.IsNullOrEmpty(scenarioLabel))
            {
                advEngine.StartGame();
                advEngine.JumpScenario(scenarioLabel);
            }
            else
            {
                advEngine.StartGame();
            }
        }
        else
        {
            Debug.LogError("AdvEngine is not assigned in the inspector.");
        }
    }
}
