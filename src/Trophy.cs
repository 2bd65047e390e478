/*
 * Counts medals from the saved per-level scores and picks a trophy sprite for the weakest result.
 * A score of 100 counts as bronze, 101 to 110 as silver and 111 or more as gold. Any level without
 * a score of at least 100 selects sprite 0, and if that level is the last one the image is dimmed.
 * The counts go to whichever medal texts are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trophy : MonoBehaviour {

    [SerializeField]
    private Sprite[] TrophySprites = new Sprite[3];

    private Image trophyImage;
    [SerializeField]
    private Text bronzeMedalText;
    [SerializeField]
    private Text silverMedalText;
    [SerializeField]
    private Text goldMedalText;

    private int bronzeMedalCounter = 0;
    private int silverMedalCounter = 0;
    private int goldMedalCounter = 0;

    // Use this for initialization
    void Start() {
        trophyImage = GetComponent<Image>();
        // Sprite 2 is kept only if every level scores 111 or more.
        Sprite s = TrophySprites[2];

        for (int i = 1; i <= GlobalVariables.noOfLevels; i++)
        {

            if (PlayerPrefs.HasKey("Medals" + i) && PlayerPrefs.GetInt("Medals" + i) >= 100)
            {
                int medalScore = PlayerPrefs.GetInt("Medals" + i);
                // This is reached only with scores of at least 100, so the branch handles exactly
                // 100 and the inner check always passes.
                if (medalScore<=100)
                {
                    if (medalScore >= 100)
                    {
                        bronzeMedalCounter++;
                    }
                    s = TrophySprites[0];
                }
                else if (medalScore<111)
                {
                    silverMedalCounter++;
                    // Silver never overrides a bronze result already chosen; scores of 100 then
                    // 105 keep sprite 0.
                    if (s != TrophySprites[0])
                    {
                        s = TrophySprites[1];
                    }
                }
                else
                {
                    goldMedalCounter++;
                }
            }
            else
            {
                // Missing scores and scores below 100, such as the 1 saved when a level is
                // skipped, select sprite 0.
                s = TrophySprites[0];
                if (i == GlobalVariables.noOfLevels)
                    trophyImage.color = new Color(0, 0, 0, 0.25f);
            }
        }

        trophyImage.sprite = s;


        if (bronzeMedalText)
        {
            bronzeMedalText.text = bronzeMedalCounter.ToString();
        }

        if (silverMedalText)
        {
            silverMedalText.text = silverMedalCounter.ToString();
        }

        if (goldMedalText)
        {
            goldMedalText.text = goldMedalCounter.ToString();
        }
    }
}
