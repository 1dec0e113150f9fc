using UnityEngine;

public class BillBoard : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the main camera's rotation each frame so the object faces the view; needs a
        // camera tagged MainCamera.
        transform.rotation = Camera.main.transform.rotation;
    }
}
