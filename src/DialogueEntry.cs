/*
 * Holds what one story step shows or plays: text with its typing and paging settings, voice,
 * background sprite or prefab, two character sprites with positions, particles, music and sound,
 * bookmark flags, scroll and zoom motion, and a scene to load. StorySceneManager applies one entry
 * per step, and most references left null keep what the previous step set.
 */
using UnityEngine;

/// <summary>
/// Serializable so a list of entries can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class DialogueEntry
{
    // セリフのテキスト
    [TextArea(3, 10)]
    public string text;
    // ボイス
    public AudioClip voiceClip;


    // 背景画像
    public Sprite bgSprite;
    // キャラクター画像1
    public Sprite charSprite1;
    // キャラクター画像2
    public Sprite charSprite2;
    // キャラクター画像1の位置座標
    public Vector2 char1Pos;
    // キャラクター画像2の位置座標
    public Vector2 char2Pos;


    // セリフの色
    public Color textColor = Color.white;

    // セリフの表示速度
    public float textSpeed = 0.05f;

    // セリフごとの一文字の表示間隔
    public float letterInterval = 0.05f;

    // セリフごとの一行の最大文字数
    public int maxCharactersPerLine = 25;

    // セリフごとのページの最大行数
    public int maxLines = 3;

    

    // 生成するパーティクルのプレハブ
    public GameObject particlePrefab;
    // 生成するパーティクルを画面のどこに表示させるかの座標
    public Vector2 particlePosition;


    // 背景音楽
    public AudioClip bgm;
    // 効果音
    public AudioClip se;



    // このセリフがブックマークかどうか
    public bool isBookmark = false;

    /// <summary>
    /// StorySceneManager only logs this value; the bookmark it saves is keyed by the entry's list
    /// index instead.
    /// </summary>
    public int bookmarkOrder = -1;

    // スクロール開始位置
    public Vector2 scrollStartPosition = Vector2.zero;

    // スクロール途中位置
    public Vector2 scrollMidPosition = Vector2.zero;

    // スクロール終了位置
    public Vector2 scrollEndPosition = Vector2.zero;
    
    // スクロールの所要時間
    public float scrollTime = 1f;

    // SceneJump用のシーン名
    public string jumpSceneName;

    // 背景プレハブ
    public GameObject bgPrefab;

    // ズーム開始位置
    public Vector2 startZoomPosition = Vector2.zero;

    // ズーム開始時のスケール
    public Vector2 startZoomScale = Vector2.one;

    // ズーム時の座標
    public Vector2 targetZoomPosition = Vector2.zero;

    // ズーム時のスケール
    public Vector2 zoomScale = new Vector2(1.2f, 1.2f);

    // ズームの所要時間
    public float zoomTime = 1f;


    
}
