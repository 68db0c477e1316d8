/*
 * Shows the high-score group and, when given a score, picks a rank badge name and pixel size from
 * five score thresholds set in the Inspector.
 */
using UnityEngine;

public class HighScore : MonoBehaviour {



    public GameObject highScoreGroup;
    public UISprite rankSprite;
    public UILabel tapToContinueLabel;

    /// <summary>
    /// Lower bounds of each rank band. The checks below assume they rise from junior to legendary.
    /// </summary>
    public int juniorScore;
    public int bonkersScore;
    public int proScore;
    public int goldenScore;
    public int legendaryScore;

    void Start () {

        // Removing the localization component stops it from replacing the fixed desktop prompt set
        // on the next line.
        if (Controller.isForDesktop)
        {
            Destroy (tapToContinueLabel.GetComponent<UILocalize> ());
            tapToContinueLabel.text = "Press Space\nTo Continue";
        }
	
	}

    public void ShowHighScoreScreen (bool show, int score = -1)
    {
        highScoreGroup.SetActive (show);

        // -1 is the default and means the call only toggles visibility and leaves the badge alone.
        if (score != -1)
        {
            string spriteName = string.Empty;
            Vector2 spriteSize = Vector2.zero;

            // Each band runs from its own threshold up to, but not including, the next one. A
            // score in none of the four bands falls to Legendary, even one below juniorScore: with
            // juniorScore 100, a score of 50 fails every test and gets Legendary.
            if (score >= juniorScore && score < bonkersScore)
            {
                spriteName = "Junior";
                spriteSize = new Vector2 (229f, 297f);
            }
            else if (score >= bonkersScore && score < proScore)
            {
                spriteName = "bonkers";
                spriteSize = new Vector2 (353f, 311f);
            }
            else if (score >= proScore && score < goldenScore)
            {
                spriteName = "Pro";
                spriteSize = new Vector2 (380f, 434f);
            }
            else if (score >= goldenScore && score < legendaryScore)
            {
                spriteName = "golden";
                spriteSize = new Vector2 (416f, 380f);
            }
            else
            {
                spriteName = "Legendary";
                spriteSize = new Vector2 (353f, 311f);
            }

            rankSprite.spriteName = spriteName;
            rankSprite.width = (int)spriteSize.x;
            rankSprite.height = (int)spriteSize.y;

        }
    }
}
