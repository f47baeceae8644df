/*
 * Drops a random subset of bank images down the screen: startAnim spreads the banks across the
 * parent's width, picks some, gives each a random ingredient sprite, rotation and offset, then
 * Update moves them down until all are far below the screen.
 */
using System.Linq;
using UnityEngine;

public class flyingCups : MonoBehaviour
{
    [SerializeField] private GameObject[] banks;

    [SerializeField] private int minCount;
    [SerializeField] private int stepX;
    [SerializeField] private int stepY = 150;
    [SerializeField] private float speed;

    private float hightParent;

    private GameObject[] useBanks;

    private bool playAnimation;
    private int countBankStop;
    // Use this for initialization
    void Start()
    {
        hightParent = gameObject.GetComponent<RectTransform>().rect.height;
    }

    public void startAnim()
    {
        float widthParent = gameObject.GetComponent<RectTransform>().rect.width;

        // Equal slots across the width minus stepX: width 1000, stepX 100 and 3 banks give
        // stepbank 300 and x centres 150, 450, 750.
        float stepbank = (widthParent - stepX) / banks.Length;

        for (int i = 0; i < banks.Length; i++)
        {
            banks[i].transform.localPosition = new Vector2(stepbank * (i + 1) - stepbank / 2, 0);
        }


        // Seeded with the current second, so calls within the same second produce the same layout.
        System.Random rand = new System.Random(System.DateTime.Now.Second);

        Sprite[] sprites = LevelController.GetLevelController()._ingredientsObjects.Select(x => x.GetComponentInChildren<IngredientController>().dragImage).ToArray();

        // The upper bound is exclusive, so between minCount and banks.Length - 1 banks are used;
        // minCount above banks.Length throws.
        int countUsedbank = rand.Next(minCount, banks.Length);

        useBanks = banks.OrderBy(x => rand.Next()).Take(countUsedbank).ToArray();


        for (int i = 0; i < useBanks.Length; i++)
        {
            useBanks[i].GetComponent<UnityEngine.UI.Image>().sprite = sprites[rand.Next(0, sprites.Length)];
            useBanks[i].transform.localEulerAngles = new Vector3(0, 0, rand.Next(0, 360));
            useBanks[i].transform.localPosition = new Vector2(useBanks[i].transform.localPosition.x + rand.Next(0, stepX), rand.Next(stepY));
        }

        playAnimation = true;
    }


    // Update is called once per frame
    void Update()
    {
        if (playAnimation)
        {
            countBankStop = 0;
            for (int i = 0; i < useBanks.Length; i++)
            {
                useBanks[i].transform.localPosition = new Vector2(useBanks[i].transform.localPosition.x, (useBanks[i].transform.localPosition.y - speed * Time.deltaTime));

                // A bank counts as finished once below twice the screen height plus twice the
                // parent height; when all are, the animation stops.
                if (useBanks[i].transform.localPosition.y < -Screen.height * 2 - hightParent * 2)
                {
                    countBankStop++;
                }
            }

            if (countBankStop == useBanks.Length)
            {
                playAnimation = false;
                countBankStop = 0;
            }
        }
    }
}
