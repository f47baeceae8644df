/*
 * Static helpers that send named custom events through Unity Analytics, some with a dictionary of
 * parameters such as the level name. win also forwards the level name to the analyticDifficulty
 * instance, so that instance must exist before win is called. The static Start and StopAndSend
 * only record and reset a realtime timestamp and send nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
public class analyticController : MonoBehaviour {
    /// <summary>
    /// Zero means no timer is running.
    /// </summary>
    static float _time = 0;
    public static void Start(){
        _time = Time.realtimeSinceStartup;
    }

    public static void StopAndSend(string nameScene){
        if(_time != 0){
            _time = 0;
        }
    }
    public static void win(string lvl){
        Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("nameLvl", lvl);
        Analytics.CustomEvent("win", dict);
        analyticDifficulty.instance().LogEvent(lvl);
    }

    public static void startLvl(string lvl){
        Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("nameLvl", lvl);
        Analytics.CustomEvent("startPlay", dict);
    }

    /// <summary>
    /// Parameter keys are sent exactly as written, including the trailing colon in part: and
    /// count:, so any reporting that reads them must use the same keys.
    /// </summary>
    public static void leavLvl(string nameLvlv, int part){
        Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("nameLvl", nameLvlv);
        dict.Add("part:", part);
        Analytics.CustomEvent("leavLvl", dict);
    }

    public static void buyPremium(){
        Analytics.CustomEvent("buyPremium");
    }
    public static void buyCoin(string key){
        Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("key", key);
        Analytics.CustomEvent("buy", dict);
    }
    public static void rate(){
        Analytics.CustomEvent("rate");
    }
    /// <summary>
    /// The text parameter is accepted but not sent, here and in the next two methods.
    /// </summary>
    public static void share(string text=""){
        Analytics.CustomEvent("share");
    }
    public static void kickStarterClick(string text=""){
        Analytics.CustomEvent("ClickKickStarter");
    }
    public static void MoreGame(string text=""){
        Analytics.CustomEvent("MoreGame");
    }

    public static void buyItem(string lvlName, string count){
        Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("at lvl", lvlName);
        dict.Add("count:", count);
        Analytics.CustomEvent("buyItem", dict);
    }

    public static void ClickTip(){
        Analytics.CustomEvent("Tips");
    }

    void OnDestroy(){
    }
}
