/*
 * Runs the end-of-run screen. ShowObjects shows or hides the score panel, rank badge and buttons
 * together, and shows the stats group only while they are hidden. ShowSaveMeObjects does the same
 * for the separate save-me group, and UpdateNextHearts doubles the heart cost of continuing. Both
 * show methods build their prompt from heartsToContinue, so update the cost before calling either
 * with true. Start creates the game-over audio source on the main camera, which PlayGameOverSound
 * plays, then hides both panels.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
    public GameObject saveMeGroup;
    public GameObject scoreBox;
    public GameObject scoreBackgroundBox;
    public GameObject gameOverBackground;
    public GameObject earnFreeHeartsButton;
    public GameObject leaderboardButton;
    public GameObject bragFriendsButton;
    public GameObject pirate;
    public GameObject buttonsGroup;
    public UILabel scoreLabel;
    public UILabel gameOverSaveMeLabel;
    public UILabel saveMeLabel;
    public UISprite rankSprite;

    public AudioClip gameOverClip;
    bool shouldUpdate;

    /// <summary>
    /// Cost in hearts of the next continue. It is hidden from the Inspector, reset to 0 in Start
    /// and raised only by UpdateNextHearts.
    /// </summary>
    [HideInInspector]
    public int heartsToContinue;

    AudioSource gameOverSource;

    void Start () {

        // The source goes on the main camera object, so Camera.main must exist when Start runs.
        // With play-on-awake off, it sounds only when PlayGameOverSound is called.
        gameOverSource = Camera.main.gameObject.AddComponent<AudioSource>();
        gameOverSource.clip = gameOverClip;
        gameOverSource.volume = 0.5f;
        gameOverSource.playOnAwake = false;
        gameOverSource.rolloffMode = AudioRolloffMode.Linear;
        
        heartsToContinue = 0;

        shouldUpdate = false;
        ShowObjects(false, 0, 0, string.Empty);
        ShowSaveMeObjects(false);

    }
    public void ShowObjects (bool show, int score = 0, int highScore = 0, string spriteName = null)
    {
        scoreBox.SetActive(show);
        earnFreeHeartsButton.SetActive (show);
        leaderboardButton.SetActive (show);
        gameOverBackground.SetActive (show);
        scoreBackgroundBox.SetActive (show);
        saveMeLabel.gameObject.SetActive (show);
        bragFriendsButton.SetActive (show);
        scoreLabel.gameObject.SetActive (show);
        pirate.SetActive (show);
        rankSprite.gameObject.SetActive (show);

        // The stats group is the inverse of this panel: visible during play and hidden while the
        // game-over panel shows.
        GameController.SharedController ().statsGroup.SetActive (!show);
        if (show)
        {
            // Renders as "score/highScore", so 120 and 300 give "120/300".
            scoreLabel.text = string.Empty + score + "/" + highScore;
            // The singular wording is used only for exactly one heart; 0, 2 and more use "Hearts".
            if (heartsToContinue == 1)
            {
                saveMeLabel.text = "Use " + heartsToContinue + " Heart To\nSave Pete?"; 
            }
            else
            {
                saveMeLabel.text = "Use " + heartsToContinue + " Hearts To\nSave Pete?";
            }

            // A null or empty sprite name hides the rank badge instead.
            if (spriteName != null && spriteName != string.Empty)
            {
                rankSprite.gameObject.SetActive (true);
                rankSprite.spriteName = spriteName;
                Vector2 rankSize = Vector2.zero;
                // The size is picked by a case-sensitive substring match, and the first match
                // wins. A name that matches none leaves rankSize at zero, so the badge gets width
                // and height 0.
                if (spriteName.Contains ("Junior"))
                {
                    rankSize = new Vector2 (229f, 297f);
                }
                else if (spriteName.Contains ("bonkers"))
                {
                    rankSize = new Vector2 (353f, 311f);
                }
                else if (spriteName.Contains ("Pro"))
                {
                    rankSize = new Vector2 (307f, 351f);
                }
                else if (spriteName.Contains ("golden"))
                {
                    rankSize = new Vector2 (416f, 380f);
                }
                else if (spriteName.Contains ("Legendary"))
                {
                    rankSize = new Vector2 (353f, 311f);
                }
                rankSprite.width = (int)rankSize.x;
                rankSprite.height = (int)rankSize.y;


            }
            else
            {
                rankSprite.gameObject.SetActive (false);
            }

            // On desktop the button group is hidden whenever the panel shows, and nothing here
            // turns it back on.
            if (Controller.isForDesktop)
            {
                buttonsGroup.SetActive (false);
            }
        }

        shouldUpdate = false;
    }

    public void PlayGameOverSound ()
    {
        gameOverSource.Play ();
    }

    /// <summary>
    /// Doubles the continue cost with a floor of 1 and a cap of 20. Successive calls give 1, 2, 4,
    /// 8, 16, then 32 capped to 20, and 20 after that.
    /// </summary>
    public void UpdateNextHearts ()
    {
        if (heartsToContinue == 0)
        {
            heartsToContinue = 1;
        }
        else
        {
            heartsToContinue *= 2;
        }

        if (heartsToContinue > 20)
        {
            heartsToContinue = 20;
        }
    }

    /// <summary>
    /// Uses the same singular/plural rule as ShowObjects but writes to gameOverSaveMeLabel inside
    /// the save-me group. It also sets shouldUpdate to match show.
    /// </summary>
    public void ShowSaveMeObjects (bool show)
    {
        saveMeGroup.SetActive (show);

        if (show)
        {
            if (heartsToContinue == 1)
            {
                gameOverSaveMeLabel.text = "Use " + heartsToContinue + " Heart To\nSave Pete?"; 
            }
            else
            {
                gameOverSaveMeLabel.text = "Use " + heartsToContinue + " Hearts To\nSave Pete?";
            } 
        }

        shouldUpdate = show;
    }

	
}
