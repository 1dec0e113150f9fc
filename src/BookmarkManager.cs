/*
 * Keeps a set of positive bookmark numbers in PlayerPrefs as one comma-separated string under the
 * "Bookmarks" key. AddBookmark screens numbers against a static in-memory list. It then passes the
 * single number to SaveBookmarks, which merges it with what LoadBookmarks parses back from storage
 * and rewrites the whole string. ClearBookmarks empties both the list and the stored key.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookmarkManager : MonoBehaviour
{
    private const string BookmarkKey = "Bookmarks";

    public static void SaveBookmarks(List<int> newBookmarks)
    {
        // 既存のブックマークを取得
        List<int> existingBookmarks = LoadBookmarks();

        // 新しいブックマークを追加（重複を避ける）
        foreach (var bookmark in newBookmarks)
        {
            // Contains keeps the stored list free of duplicates and in first-seen order: stored
            // 3,7 merged with 7,9 saves 3,7,9.
            if (!existingBookmarks.Contains(bookmark))
            {
                existingBookmarks.Add(bookmark);
            }
        }

        // 保存するために文字列に変換
        List<string> stringBookmarks = new List<string>();
        for (int i = 0; i < existingBookmarks.Count; i++)
        {
            stringBookmarks.Add(existingBookmarks[i].ToString());
        }

        // PlayerPrefsに保存
        PlayerPrefs.SetString(BookmarkKey, string.Join(",", stringBookmarks));
        PlayerPrefs.Save();
    }

    public static List<int> LoadBookmarks()
    {
        string bookmarkData = PlayerPrefs.GetString(BookmarkKey, string.Empty);
        if (string.IsNullOrEmpty(bookmarkData))
        {
            return new List<int>();
        }

        // 文字列を分割してリストに変換
        List<int> bookmarks = new List<int>();
        string[] bookmarkStrings = bookmarkData.Split(',');
        foreach (var bookmarkString in bookmarkStrings)
        {
            int bookmark;
            // Entries that fail to parse are dropped without notice, so "3,,x,9" loads as 3 and 9.
            if (int.TryParse(bookmarkString, out bookmark))
            {
                bookmarks.Add(bookmark);
            }
        }
        return bookmarks;
    }

    private static List<int> bookmarks = new List<int>();

    public static void AddBookmark(int bookmarkIndex)
    {
        // Only numbers of 1 or more pass, and numbers already added this session skip the storage
        // round trip entirely.
        if (bookmarkIndex >= 1 && !bookmarks.Contains(bookmarkIndex))
        {
            bookmarks.Add(bookmarkIndex);
            List<int> newBookmarks = new List<int>();
            newBookmarks.Add(bookmarkIndex);
            SaveBookmarks(newBookmarks);
        }
    }    

    public static void ClearBookmarks()
    {
        bookmarks.Clear();
        PlayerPrefs.DeleteKey(BookmarkKey);
        PlayerPrefs.Save();
    }
}
