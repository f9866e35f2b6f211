/*
 * Puts text on the system clipboard through Unity's GUIUtility copy buffer.
 */
using UnityEngine;

public static class ClipboardSupplier
{
    public static void CopyToClipboard(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }
}
