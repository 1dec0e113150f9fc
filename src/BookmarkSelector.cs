/*
 * Stores the chosen bookmark index in PlayerPrefs under "SelectedBookmark", writing the inspector
 * value on Start and each later selection at once.
 */
using UnityEngine;

public class BookmarkSelector : MonoBehaviour
{
    public int selectedBookmarkIndex = 0;

    void Start()
    {
        SetStartBookmark(selectedBookmarkIndex);
    }

    public void SetStartBookmark(int index)
    {
        PlayerPrefs.SetInt("SelectedBookmark", index);
        PlayerPrefs.Save();
    }

    public void SelectBookmark(int index)
    {
        selectedBookmarkIndex = index;
        SetStartBookmark(selectedBookmarkIndex);
    }
}
