/*
 * Drives the main menu from the shared Settings state. Each frame it shows the win screen after a
 * won run, toggles the menu on a fresh Cancel press once a level is set up, and copies the menu
 * flag onto the menu canvas. UI callbacks store the nickname, pick a level, switch music on or
 * off, open web pages or quit the application. After a win, the player can submit the stored time
 * to the leaderboard through a GET request built from Settings values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Networking;

public class MenuScript : MonoBehaviour
{
    #region serializedObjects
    public Canvas menuCanvas;
    public Canvas winCanvas;
    public Text winText;
    public Text versionText;
    #endregion
    private float timePressed = 0f;

    // Start is called before the first frame update
    void Start()
    {
        // Outside the editor, the music scene is loaded additively so that it plays alongside the
        // menu.
        if (!Application.isEditor)
        {
            SceneManager.LoadScene("MusicUI", LoadSceneMode.Additive);
        }
        versionText.text = "build " + Settings.version + " " + (Settings.prod ? "prod" : "dev");
    }


    // Update is called once per frame
    void Update()
    {
        // The win screen forces the menu open every frame until wonMenuDone clears hasWon.
        if (Settings.hasWon)
        {
            winCanvas.gameObject.SetActive(true);
            menuCanvas.gameObject.SetActive(true);
            winText.text = string.Format("Congratulations!\r\nYou Successfully finished the first chapter in {0:00}:{1:00}:{2:0}!\r\nDo you want to send your time to Gallefen leaderboard?", Settings.getMinutes(), Settings.getSeconds(), Settings._tenths);
            Settings.setIsMenuOpen(true);
        }
        // timePressed counts how long Cancel is held; toggling only on the first frame of a press
        // makes a held Cancel act once instead of flickering.
        if (Input.GetButton("Cancel") )
        {
            print(timePressed);
            if (timePressed == 0)
            {
                print("Cancel called");
                // Before a level has been chosen, Cancel cannot close the menu.
                if (Settings.isSetup)
                {
                    Settings.setIsMenuOpen(!Settings.getIsMenuOpen());
                }
            }
           
        }
        menuCanvas.gameObject.SetActive(Settings.getIsMenuOpen());
        // timePressed is updated after the toggle, so it is still 0 on the first frame of a press
        // and only that frame toggles the menu.
        if (Input.GetButton("Cancel"))
        {
            timePressed += Time.deltaTime;
        }
        else
        {
            timePressed = 0;
        }
    }

    public void updateNickName(string value)
    {
        print("Updating nickname with");
        print(value);
        Settings._nickname = value;
    }

    public void wonMenuDone(bool leaderBoard)
    {
        Settings.hasWon = false;
        if (leaderBoard)
        {
            sendScore();
        }
    }

    public void selectLevel(int level)
    {
        // Choosing the current level again only closes the menu. A new level also marks setup as
        // done and, outside the editor, loads the level scene additively.
        if (level != Settings.getLevel())
        {
            Settings.setLevel(level);
            Settings.isSetup = true;
            Settings.setIsMenuOpen(false);
            if (!Application.isEditor)
            {
                SceneManager.LoadScene("Paris", LoadSceneMode.Additive);
            }
        }
        else
        {
            Settings.setIsMenuOpen(false);
        }
    }

    void sendScore()
    {
        // The request runs as a coroutine, so frames keep updating while the game waits for the
        // server.
        StartCoroutine(getRequest($"{Settings.leaderboardUrl}/api/{Settings.getLevel()}/{Settings._nickname}/{Settings._minutes}/{Settings._seconds}/{Settings._tenths}/{Settings.version}"));
    }

    public void openLeaderBoard()
    {
        Application.OpenURL(Settings.leaderboardUrl + "/leaderboard");
    }

    public void openMusicCredits()
    {
        Application.OpenURL("https://www.youtube.com/channel/UC-example-channel");
    }

    IEnumerator getRequest(string uri)
    {
        using UnityWebRequest uwr = UnityWebRequest.Get(uri);
        // Execution resumes here on a later frame, once the request has completed.
        yield return uwr.SendWebRequest();

        // Network errors and HTTP error responses are logged as failures.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log("Error While Sending: " + uwr.error);
        }
        else
        {
            Debug.Log("Received: " + uwr.downloadHandler.text);
        } 
    }

    public void setMusicSetting(bool enabled)
    {
        print(enabled);
        Settings.isMusicEnabled = enabled;
    }

    public void Exit()
    {
        Application.Quit();
    }
}
