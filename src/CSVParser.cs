using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CSVParser : MonoBehaviour
{
   

    public CSVParser() { }

    void Start()
    {


    }

    public static List<List<string>> ParseCSV()
    {
        string m_text = (Resources.Load("tableItems2") as TextAsset).text;

        string[] content = m_text.Split('\n');

        List<string> namesItem = new List<string>();
        List<List<string>> _resultTable = new List<List<string>>();


        for (int row = 1; row < content.Length - 1; row++)
        {
            string parsingString = content[row];
            string[] cellInRow = parsingString.Trim().Split(';');   // получение строки в виде массива строк  
            List<string> row_1 = new List<string>();

            for (int marker = 1; marker < cellInRow.Length; marker++)
            {
                row_1.Add(cellInRow[marker]);
            }

            _resultTable.Add(row_1);

            namesItem.Add(cellInRow[0]);

        }

        return _resultTable;
    }

    public static bool CalaBalanceItem(int i1,int i2, List<int> aSI) {
        int[] VisitedItem = new int[24];
        bool[] allFalse = new bool[24];


        for (int z = 0; z < 24; z++)
        {
            allFalse[z] = true;
        }

        VisitedItem[0] = i1;
        allFalse[i1] = false;

        VisitedItem[1] = i2;
        allFalse[i2] = false;

        for (int z = 0; z < aSI.Count; z++) {
            allFalse[aSI[z]] = false;
        }



        int lastIndex = 2;
        int counterArchived = 5;
        List<List<string>> tableR = ParseCSV();
        for (int res = 1; res < lastIndex && counterArchived < 18; res++) {
            for (int to = 0; to < res; to++)
            {
                int tableP = int.Parse(tableR[VisitedItem[res]][VisitedItem[to]]);
                if (tableP >= 0 && allFalse[tableP] == true)
                {
                    VisitedItem[lastIndex++] = tableP;
                    allFalse[tableP] = false;
                    if (tableP < 18)
                    {
                        counterArchived++;
                    }
                }
            }
        }


        return (counterArchived >= 18);
    }

    // Update is called once per frame
    void Update() { }
}
