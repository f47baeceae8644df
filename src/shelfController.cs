/*
 * Moves the target object down by offsetYIfNotPrem at start when the player does not have premium.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class shelfController : MonoBehaviour
{
    public float offsetYIfNotPrem;
    public GameObject targetObj = null;
    void Start()
    {
        
        if (!GlobalController.current.isPremium())
        {
            targetObj.transform.localPosition  = new Vector2(targetObj.transform.localPosition.x,
                    targetObj.transform.localPosition.y - offsetYIfNotPrem);
        }
    }

    void Update()
    {
        
    }
}
