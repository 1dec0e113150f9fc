/*
 * Loops two background copies leftward forever: each frame both move left by scrollSpeed, and a
 * copy that has moved a full sprite width left of the origin is placed one width to the right of
 * the other.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
    public float scrollSpeed = 2f; // 背景のスクロール速度
    public Sprite[] backgroundSprites;  // 背景画像の配列
    public GameObject backgroundPrefab;  // 背景のプレハブ

    private GameObject[] backgrounds;
    private float spriteWidth;

    void Start()
    {
        backgrounds = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // spriteWidth is still 0 here, so both copies start at the origin until the second is
            // moved once the width is measured; sprites cycle through the array, so a single
            // sprite fills both copies.
            backgrounds[i] = Instantiate(backgroundPrefab, new Vector3(i * spriteWidth, 0, 0), Quaternion.identity);
            backgrounds[i].GetComponent<SpriteRenderer>().sprite = backgroundSprites[i % backgroundSprites.Length];
        }
        spriteWidth = backgrounds[0].GetComponent<SpriteRenderer>().bounds.size.x;

        // 2枚目の背景画像を1枚目の背景の右側に配置
        backgrounds[1].transform.position = new Vector3(spriteWidth, 0, 0);
    }

    void Update()
    {
        ScrollBackground(backgrounds[0]);
        ScrollBackground(backgrounds[1]);

        // 左側の背景が画面外に出た場合の処理
        if (backgrounds[0].transform.position.x <= -spriteWidth)
        {
            // Example: with width 10 at speed 2, after 5 seconds the first copy reaches -10 and
            // jumps to 0 + 10 = 10.
            ResetPosition(backgrounds[0], backgrounds[1]);
        }

        // 右側の背景が画面外に出た場合の処理
        if (backgrounds[1].transform.position.x <= -spriteWidth)
        {
            ResetPosition(backgrounds[1], backgrounds[0]);
        }
    }

    void ScrollBackground(GameObject background)
    {
        background.transform.Translate(Vector3.left * scrollSpeed * Time.deltaTime);
    }

    void ResetPosition(GameObject backgroundToReset, GameObject otherBackground)
    {
        backgroundToReset.transform.position = new Vector3(
            otherBackground.transform.position.x + spriteWidth,
            backgroundToReset.transform.position.y,
            backgroundToReset.transform.position.z
        );
    }
}
