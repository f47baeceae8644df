// Stand-in for the NativeShare plug-in (the phone's share sheet), not the real plug-in: Share records what
// would be shared; shareKeys holds the two localization keys the game shares with.
using UnityEngine;

public class NativeShare
{
    public static class shareKeys
    {
        public const string shareGetLvl2 = "shareGetLvl2";
        public const string shareLvl3 = "shareLvl3";
    }

    public void Share(string text, string imagePath, string url)
    {
        string line = "share: " + text + " | " + url;
        if (!string.IsNullOrEmpty(imagePath)) line += " | image: " + imagePath;
        Engine.Record(line);
    }
}
