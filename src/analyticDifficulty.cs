using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;

public class analyticDifficulty : MonoBehaviour {
    const string nameKeyVersionDiff = "VersionDiff";
    private static analyticDifficulty _instance;
    string nameKeySecondMaxTips = "analyticSecondMaxTips";
    void Start(){
        _instance = this;
        StartCoroutine(getQuery());
    }

    public static analyticDifficulty instance() {
        return _instance;
    }

    [Serializable]
    public struct diffSrtuct{
        [SerializeField]
        public int Version;
        [SerializeField]
        public int Time;
        public diffSrtuct(int Time, int version){
            this.Time = Time;
            this.Version = version;
        }
    }

    //секунд
    public int getSecondMaxTips(){
        return PlayerPrefs.GetInt(nameKeySecondMaxTips);
    }

    int getVersion(){
        return PlayerPrefs.GetInt(nameKeyVersionDiff);
    }
    
    public void LogEvent(string nameLvl) {
        Debug.Log("analitic Log. Max Tip:"+getSecondMaxTips());
    }

    IEnumerator getQuery(){
        string platform = "android";
#if UNITY_ANDROID
        platform = "android";
#elif UNITY_IOS
        platform = "ios";
#endif
        int randomChanse = UnityEngine.Random.Range(0,100);
        string url = String.Format("http://api.game-studio.example/banner/complexity/?game={0}&os={1}&var={2}", Application.identifier,platform, randomChanse);
        using WWW www = new WWW(url);
        yield return www;
        if(www.text != "no" && !string.IsNullOrEmpty(www.text)){
            try{
                diffSrtuct re = JsonUtility.FromJson<diffSrtuct>(www.text);
                Debug.LogError("last version:"+re.Version+" diff:"+re.Time);                
                if(re.Version != getVersion()){   
                    Debug.LogError("last version:"+getVersion()+" diff:"+getSecondMaxTips());                 
                    PlayerPrefs.SetInt(nameKeyVersionDiff, re.Version);
                    PlayerPrefs.SetInt(nameKeySecondMaxTips, re.Time);
                    Debug.LogError("now version:"+getVersion()+" diff:"+getSecondMaxTips()+"randomNum:"+randomChanse);
                }
            }
            catch(System.Exception){
                Debug.LogError("analiticDifficulty.getQuery Error");
            }
            finally {
                setDefaultIfNeed();
            }
        }
        else{
            setDefaultIfNeed();
        }
    }
    private void setDefaultIfNeed(){
        if(!PlayerPrefs.HasKey(nameKeyVersionDiff)){
            PlayerPrefs.SetInt(nameKeyVersionDiff, -1);
            PlayerPrefs.SetInt(nameKeySecondMaxTips, 360);
        }
    }
}
