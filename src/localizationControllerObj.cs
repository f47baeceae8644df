/*
 * Localizes a list of UI Text components on startup. For each key and Text pair set in the
 * inspector, it looks up the system-language text and writes its string and font size into the
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class localizationControllerObj : MonoBehaviour
{
    public List<localizationController.keyText> listTexts;
    // Start is called before the first frame update
    void Start()
    {
        for (int i=0;i<listTexts.Count;i++)
        {
           localizationController.instance().GetText(listTexts[i].key).Set(listTexts[i]._texUI);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
