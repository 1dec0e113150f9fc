using UnityEngine;
using UnityEngine.SceneManagement;

public class demo : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Each method opens a fixed web page in the platform's default browser.
    /// </summary>
    public void GoURL_FX()
    {
        Application.OpenURL("https://assetstore.unity.com/lists/videogamefx-22686");
    }
    public void GoURL_Free()
    {
        Application.OpenURL("https://assetstore.unity.com/lists/list-93551");
    }




}
