/*
 * Starts loading the scene with build index 1 in the background as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class GoToScene : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadSceneAsync(1);
    }
    
    void Update()
    {
        
    }
}
