/*
 * Holds a table of keyed strings, each with Russian, English and German variants and an optional
 * font size, and returns the variant that matches a system language. instance() resolves one
 * shared object: it builds it once and fills it from a JSON text resource. GetText finds
 * the entry by key and picks the variant by language. Callers then apply the result to a UI Text
 * with text.Set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class localizationController {
    private static localizationController _instance = null;
    SystemLanguage Lang;
   

    [System.Serializable]
    public struct text
    {
        [SerializeField]
        public string _text;
        [SerializeField]
        public int _fontSize;

        public void Set(Text text) {
            if (text != null) { 
                text.text = _text;
                // A zero font size keeps the Text's current size, so entries can set only the
                // string.
                if(_fontSize!=0)
                    text.fontSize = _fontSize;
            }
            else
                Debug.LogError("localization: text not found");
        }
    }

    [System.Serializable]
    public struct language
    {
        [SerializeField]
        public string key;
        [SerializeField]
        public text rus;
        [SerializeField]
        public text eng;
        [SerializeField]
        public text ger;
    }
    [SerializeField]
    private language[] _language;

    [System.Serializable]
    public struct keyText
    {
       public string key;
        public Text _texUI;
    }

    private string nameFile="localization";
    private localizationController() { Lang = Application.systemLanguage; }
    public void Start() { _instance = this; }

    public static localizationController instance() 
    {
        if (_instance == null)
        {
            // The controller is no component, so no scene object can hold it: a fresh one is
            // built and filled from the resource.
            _instance = new localizationController();
            _instance.Load();
        }
        return _instance;
    }
    public void Test()
    {
        _language = new language[1];
        _language[0].key = "notEnouth";
        _language[0].eng = new text { _text = "eng", _fontSize=30 };
        _language[0].rus = new text { _text = "rus", _fontSize = 30 };
        _language[0].ger = new text { _text = "ger", _fontSize = 30 };

    }
    public void Load()
    {
        TextAsset textAsset = Resources.Load<TextAsset>(nameFile);

        if (textAsset != null)
        {
            // The JSON is parsed into a temporary controller and only its _language array is kept.
            // Each entry needs a key and rus, eng and ger objects, each with _text and _fontSize.
            localizationController lc = JsonUtility.FromJson<localizationController>(textAsset.text);
            _language = lc._language;
        }
        else
        {
            // An empty array rather than null, so later GetText calls return a default text
            // instead of logging "_language not loaded".
            _language = new language[0];
            Debug.LogError("File localization \"" + nameFile+"\" not found");
        }
    }

    public text GetText(string key) { return GetText(Application.systemLanguage, key); }
    public text GetText(SystemLanguage lang, string key)
    {
        language lon = new language();
        text textO = new text();
        if (_language != null)
        {
            // The loop does not stop at a match, so with duplicate keys the last one wins. An
            // unknown key leaves lon at its default, giving a text with a null string and size 0.
            for (int i = 0; i < _language.Length; i++)
            {
                if (_language[i].key == key)
                    lon = _language[i];
            }

            switch (lang)
            {
                case SystemLanguage.Russian:
                    textO = lon.rus;
                    break;
                case SystemLanguage.German:
                    textO = lon.ger;
                    break;
                case SystemLanguage.English:
                    textO = lon.eng;
                    break;
                // Every language other than Russian or German gets English; for example, French
                // returns lon.eng.
                default:
                   textO = lon.eng;
                    break;
            };
        }
        else
            Debug.LogError("_language not loaded");
        return textO;
    }

}
