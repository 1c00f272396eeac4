// Stands in for the NativeShare plug-in (the phone's share sheet): it records each share and shares nothing.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public class Record
    {
        public string body, filePath, url, subject, mimeType, chooserText;
        public bool chooser;
    }

    public static readonly List<Record> shared = new List<Record>();

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        shared.Add(new Record { body = body, filePath = filePath, url = url, subject = subject, mimeType = mimeType, chooser = chooser, chooserText = chooserText });
        Debug.Log("NativeShare: " + filePath + " (" + mimeType + ") " + body);
    }
}
