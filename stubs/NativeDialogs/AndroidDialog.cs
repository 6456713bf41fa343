// Stand-in for a native-dialog plugin (the device's UI: not rebuilt). It prints the dialog and keeps
// it; the user's tap is the host's part: Press answers it.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, CLOSED }

public enum IOSDialogResult { YES, NO }

public class AndroidDialog
{
    /// <summary>The dialog on screen, null when none is (stand-in only).</summary>
    public static AndroidDialog current;

    public string title, message, yes, no;

    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        Debug.Log("Dialog: " + title + " [" + yes + "] [" + no + "]");
        current = new AndroidDialog { title = title, message = message, yes = yes, no = no };
        return current;
    }

    /// <summary>The user taps a button (stand-in only).</summary>
    public void Press(AndroidDialogResult result)
    {
        current = null;
        if (ActionComplete != null) ActionComplete(result);
    }
}
