using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SceneFadeIn : MonoBehaviour
{
    
    // シーン遷移のトランジション動画を制御するためのAnimator
    public Animator transitionAnimator;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Nothing in this class starts this coroutine.
    /// </summary>
    IEnumerator StartScene()
    {
        // シーン遷移のトランジションを開始
        transitionAnimator.SetTrigger("StartFadeIn");
        // トランジションの完了を待つ
        yield return new WaitForSeconds(3f);
    }

}
