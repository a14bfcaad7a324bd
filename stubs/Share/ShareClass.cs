// Stand-in for the native share sheet plugin (ShareClass): prints what would be shared.
using UnityEngine;

public static class ShareClass
{
    public static void shareText(string subject, string text)
    {
        Debug.Log(string.Format("[Share] subject \"{0}\": {1}", subject, text));
    }
}
