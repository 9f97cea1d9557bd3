/*
 * Runs the end screen: it starts the credits music, centers the camera, builds a stats text and
 * waits for any key to load the main menu. There are three text variants: a speedrun summary that
 * does not scroll, a normal ending with gameplay stats and medals followed by the credits scroll,
 * and a credits-only version. Update records key presses and FixedUpdate acts on them, starting
 * the menu load only once. Scrolling begins 2.5 s after Start and speeds up until about 0.02 units
 * per step.
 */
using System.Collections;
using UnityEngine;

public class WinScreenController : MonoBehaviour
{
    private _GC _GC;
    private _AC _AC;

    private bool startScroll;
    private bool loadMenu;
    private bool keyPressed;
    public GameObject textCrawl;
    public GameObject winStats;
    private float scrollSpeed;

    private void Start()
    {
        this._GC = _GC.instance;
        this._AC = _AC.instance;

        Application.runInBackground = false;

        if (this._AC.currentMusic() == this._AC.bossMusicCalm)
        {
            this._AC.playMusic(this._AC.creditsMusic, 4f, false);
        }
        else
        {
            this._AC.playMusic(this._AC.creditsMusic, 1f, false);
        }

        this._GC.gameCamera.GetComponent<CameraController>().snapToPosition(new Vector3(0, 0, 0));

        // Parks the text UI at y = 30; FixedUpdate reapplies the same position every step.
        this._GC.textUI.transform.position = new Vector3(-3.5f, 30f, 1f);
        loadMenu = false;
        string tempStats = string.Empty;
        // Language setting 1 switches the logo animation and the "Colour" spelling in the
        // credits-only text.
        if (PlayerPrefs.GetInt("Language_Select") == 1)
        {
            GameObject.Find("CJ_LogoText").GetComponent<Animator>().SetBool("EULanguageEnabled", true);
        }
        if (!this._GC.loadCreditsOnly) 
        {
            if (this._GC.speedrunModeEnabled)
            {
                tempStats += "Speedrun complete!\n\nTime: " + this._GC.formatTime(this._GC.speedrunTime) + " \nCurrent record: " + this._GC.formatTime(this._GC.speedrunOldTime) + "\n";

                if (this._GC.speedrunTime < this._GC.speedrunOldTime)
                {
                    tempStats += "New speedrun record!\n";
                }
                // Each rotation is 90°, e.g. 12 rotations display as 1080°.
                tempStats += "Deaths: " + this._GC.runDeathCount + "\n\nRotations: " + this._GC.runRotateCount + " (" + (this._GC.runRotateCount * 90) + "°)\n\n";
                // The speedrun layout moves the logo and stats into place and never starts the
                // credits scroll.
                GameObject.Find("CJ_LogoImage").transform.position = new Vector3(0f, 7f, 0f);
                GameObject.Find("CJ_LogoText").transform.position = new Vector3(0f, 4.5f, 0f);
                winStats.transform.position = new Vector3(0f, 3f, 0f);
            }
            else
            {
                tempStats += "Thank you for playing!\n\nGameplay stats\nDeaths: " + this._GC.playerStatsManager._currentStats.DeathTotal + "\nRotations: "
                    + this._GC.playerStatsManager._currentStats.RotationTotal + " (" + (this._GC.playerStatsManager._currentStats.RotationTotal * 90) + "°)"
                    + "\nMedals earned: " + this._GC.playerStatsManager.allMedalCount() + " / " + (this._GC.demoMode ? "50" : "226") + "\n";

                int platoCount = this._GC.playerStatsManager.platinumMedalCount();
                if (platoCount > 0)
                {
                    // The platinum total is shown as "??" until the count is exactly 16.
                    tempStats += "Platinum medals found: " + platoCount + " / " + (platoCount == 16 ? "16 ... good job!" : "??") + "\n\n";
                }
                else
                {
                    tempStats += "\n";
                }

                StartCoroutine("scrollCredits");
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Language_Select") == 1)
            {
                tempStats = "Thanks for playing Colour Jumper!\n\n";
            }
            else
            {
                tempStats = "Thanks for playing Color Jumper!\n\n";
            }
            StartCoroutine("scrollCredits");
        }
        // Cleared so the next visit shows the full ending rather than credits only.
        this._GC.loadCreditsOnly = false;
        tempStats += "Press any key to return";
        // Changes the shared material, so every renderer using it becomes opaque white.
        winStats.GetComponent<MeshRenderer>().sharedMaterials[0].color = new Color(1f, 1f, 1f, 1f);
        winStats.GetComponent<TextMesh>().text = tempStats;
    }

    /// <summary>
    /// Input.anyKeyDown is per frame, so it is latched here and consumed in FixedUpdate.
    /// </summary>
    private void Update()
    {
        if (Input.anyKeyDown)
        {
            keyPressed = true;
        }
    }

    private void FixedUpdate()
    {
        // loadMenu ensures the scene load is started only once, however many keys are pressed.
        if (keyPressed && !loadMenu)
        {
            this._GC.fadeSpeed = 0.25f;
            this._GC.StartCoroutine("loadSceneByString", "MainMenu");
            loadMenu = true;
        }

        if (this._GC)
        {
            this._GC.textUI.transform.position = new Vector3(-3.5f, 30f, 1f);
        }
        
        if (startScroll)
        {
            // scrollSpeed grows by 0.0002 per step while at or below 0.02, so from zero it takes
            // about 100 steps to reach full speed.
            textCrawl.transform.Translate(new Vector3(0, scrollSpeed, 0));
            if (scrollSpeed <= 0.02f)
            {
                scrollSpeed += 0.0002f;
            }

            // The stats text moves down with the credits only while its y stays at or above half
            // the height of WinText.
            if (winStats.transform.position.y >= GameObject.Find("WinText").GetComponent<MeshRenderer>().bounds.size.y / 2f)
            {
                winStats.transform.Translate(new Vector3(0, -scrollSpeed, 0));
            }
        }
        // Scrolling stops once the crawl rises past the credits image's height plus 100; this
        // check runs every step.
        if (textCrawl.transform.position.y > GameObject.Find("ColorJumper_CreditsImage_full").GetComponent<SpriteRenderer>().size.y + 100)
        {
            startScroll = false;
        }
    }

    /// <summary>
    /// Holds the credits still for 2.5 s before FixedUpdate starts moving them.
    /// </summary>
    private IEnumerator scrollCredits()
    {
        yield return new WaitForSeconds(2.5f);
        startScroll = true;
    }
}
