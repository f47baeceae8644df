/*
 * Single shared coin balance held in memory. Every change notifies subscribers with the new count,
 * and the balance is written to PlayerPrefs only when Save is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class coinsController
{
    private static coinsController _instance;
    private int countCoint;
public delegate void countCointsChangedHendler(int countCoint);
    event countCointsChangedHendler countCointsChanged;
    public void AddOnCountCointChenged(countCointsChangedHendler proc) { countCointsChanged += proc; }
    public void DelOnCountCointChange(countCointsChangedHendler proc) { countCointsChanged -= proc; }
   /// <summary>
   /// With no subscribers nothing is raised.
   /// </summary>
   public void OnCountCointChange() { if(countCointsChanged!=null) countCointsChanged(countCoint); }

    public const string countCointName = "countCointName";

    private coinsController() { }
    public static coinsController Instance() { 
        if(_instance==null)
            _instance = new coinsController();
        return _instance;
    }


    /// <summary>
    /// This class never reads the key back; a stored balance has to be restored through SetCoint.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetInt(countCointName, countCoint);
    }

    /// <summary>
    /// Unlike DelCoint, no lower clamp is applied.
    /// </summary>
    public void AddCoint(int value) {
        countCoint += value;
        OnCountCointChange();
    }
    public void SetCoint(int count)
    {
        countCoint = count;
        OnCountCointChange();
    }
    public void DelCoint(int value)
    {
        countCoint -= value;
        // For example, a balance of 5 minus 8 becomes 0, and subscribers receive 0.
        if (countCoint < 0)
            countCoint = 0;
        OnCountCointChange();
    }
    public int getCoint() { return countCoint; }
    public void setTextCountCoint(GameObject textObj) {
      
        // The GameObject overload does nothing if the object has no Text component.
        Text t= textObj.GetComponent<Text>();
        if(t!=null)
        t.text = countCoint.ToString();
    }
    public void setTextCountCoint(Text textObj)
    {

        
            textObj.text = countCoint.ToString();
    }


   
}
