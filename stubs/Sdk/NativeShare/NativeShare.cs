// Stand-in for the NativeShare plugin: prints what it is asked to share.
using UnityEngine;

public class NativeShare
{
    private string _subject;
    private string _title;
    private string _text;
    private string _file;

    public NativeShare SetSubject(string subject)
    {
        _subject = subject;
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        _title = title;
        return this;
    }

    public NativeShare SetText(string text)
    {
        _text = text;
        return this;
    }

    public void AddFile(string filePath)
    {
        // Keeps only the last file, unlike NativeShare, which shares every file added.
        _file = filePath;
    }

    public void Share()
    {
        Debug.Log($"[share] subject \"{_subject}\" title \"{_title}\" text \"{_text}\" file \"{_file}\"");
    }
}
