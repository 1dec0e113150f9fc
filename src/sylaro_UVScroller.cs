using UnityEngine;

/// <summary>
/// マテリアルのテクスチャをスクロールさせる
/// </summary>
public class sylaro_UVScroller : MonoBehaviour
{
    public int targetMaterialSlot;      //適用するマテリアルスロット番号
    private Renderer myrender;

    // For Y
    public float speedY = 0.5f;
    // For X
    public float speedX;
    /// <summary>
    /// Accumulated offsets grow without bound; the texture repeats only if its wrap mode is Repeat.
    /// </summary>
    private float timeWentX;
    private float timeWentY;

    // Use this for initialization
    void Start()
    {
        myrender = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        timeWentY += Time.deltaTime * speedY;
        timeWentX += Time.deltaTime * speedX;
        // Renderer.material makes a per-object copy, so other objects sharing the material do not
        // scroll.
        myrender.material.SetTextureOffset("_MainTex", new Vector2(timeWentX, timeWentY));

    }
}
