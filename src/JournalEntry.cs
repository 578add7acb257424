/*
 * Serializable data for one journal page: a lookup id, an unlock flag, a title, the text and a
 * locked placeholder.
 */
using UnityEngine;

[System.Serializable]
public class JournalEntry {
    public int id = 0;
    public bool active = false;
    public string name = "Entry #0";

    [TextArea(10, 50)]
    public string text = "Entry #0";
    public string defaultLockedText = "...";
}
