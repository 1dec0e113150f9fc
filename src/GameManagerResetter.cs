/*
 * Gives a scene object a method that resets the persistent GameManager, finding the manager by
 * type at Start when none was assigned in the inspector.
 */
using UnityEngine;

public class GameManagerResetter : MonoBehaviour
{
    public GameManager gameManager;

    void Start()
    {
        if (gameManager == null)
        {
            gameManager = FindObjectOfType<GameManager>();
        }
    }

    public void ResetGameManager()
    {
        if (gameManager != null)
        {
            gameManager.ResetGameManager();
        }
        else
        {
            Debug.LogError("GameManager not found!");
        }
    }
}
