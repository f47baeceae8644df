/*
 * Switches a candle between hidden, unlit, blue-flame and yellow-flame looks by toggling three
 * child objects; Start hides all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class Candle : MonoBehaviour
{
    public int _Id { get; set; }


    [SerializeField] private GameObject _fireBlue;
    [SerializeField] private GameObject _fireYellow;
    [SerializeField] private GameObject _candie;

    private void Start()
    {
        _fireBlue.SetActive(false);
        _fireYellow.SetActive(false);
        _candie.SetActive(false);
    }
   /// <summary>
   /// Each flame method also shows the candle and turns the other flame off, so through these calls
   /// only one flame is active.
   /// </summary>
   public void ShowBlueFire()
    {
        _candie.SetActive(true);
        _fireBlue.SetActive(true);
        _fireYellow.SetActive(false);
    }
    public void ShowYellowFire()
    {
        _candie.SetActive(true);
        _fireBlue.SetActive(false);
        _fireYellow.SetActive(true);
    }
    /// <summary>
    /// Despite the name, the candle itself stays visible; only both flames are turned off.
    /// </summary>
    public void hideAllFire()
    {
        _candie.SetActive(true);
        _fireBlue.SetActive(false);
        _fireYellow.SetActive(false);
    }
    public void hideCandle(){
        _candie.SetActive(false);
    }
    public void showCandle()
    {
        _candie.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
