/*
 * Reads a semicolon-separated table from Resources as a lookup of what two item ids combine into,
 * then grows the set of reachable ids from a starting pair to see whether enough ids below 18 are
 * reached.
 */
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
        string csvText = (Resources.Load("tableItems2") as TextAsset).text;

        string[] content = csvText.Split('\n');

        List<string> namesItem = new List<string>();
        List<List<string>> _resultTable = new List<List<string>>();


        // Skips row 0 as a header and also the final split element, so table[k] holds file line
        // k+1 with its first cell removed.
        for (int row = 1; row < content.Length - 1; row++)
        {
            string parsingString = content[row];
            // Trim also removes the '\r' left behind when lines end in \r\n.
            string[] cellInRow = parsingString.Trim().Split(';');   // получение строки в виде массива строк  
            List<string> rowValues = new List<string>();

            for (int marker = 1; marker < cellInRow.Length; marker++)
            {
                rowValues.Add(cellInRow[marker]);
            }

            _resultTable.Add(rowValues);

            namesItem.Add(cellInRow[0]);

        }

        return _resultTable;
    }

    /// <summary>
    /// Ids must lie in 0..23 to fit the arrays; disabled ids start as visited so they are never
    /// added, and a non-integer cell makes int.Parse throw.
    /// </summary>
    public static bool CalaBalanceItem(int i1,int i2, List<int> disabledItems) {
        int[] VisitedItem = new int[24];
        bool[] notVisited = new bool[24];


        for (int z = 0; z < 24; z++)
        {
            notVisited[z] = true;
        }

        VisitedItem[0] = i1;
        notVisited[i1] = false;

        VisitedItem[1] = i2;
        notVisited[i2] = false;

        for (int z = 0; z < disabledItems.Count; z++) {
            notVisited[disabledItems[z]] = false;
        }



        int lastIndex = 2;
        int counterArchived = 5;
        List<List<string>> table = ParseCSV();
        // Each new id is paired with every earlier one: res=1, to=0 reads table[i2][i1]; an
        // unvisited result 7 goes to index 2, lastIndex becomes 3 and the counter 6, so res=2 next
        // tries pairs (2,0) and (2,1).
        for (int res = 1; res < lastIndex && counterArchived < 18; res++) {
            for (int to = 0; to < res; to++)
            {
                int resultId = int.Parse(table[VisitedItem[res]][VisitedItem[to]]);
                if (resultId >= 0 && notVisited[resultId] == true)
                {
                    VisitedItem[lastIndex++] = resultId;
                    notVisited[resultId] = false;
                    if (resultId < 18)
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
