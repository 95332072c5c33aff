/*
 * Runs one timed run on the level. init puts this object at the start point, shows the endpoint
 * and resets the clock, and Update starts timing on the first key press other than Cancel.
 * Reaching the endpoint calls setStep, which swaps the endpoint for the start point. Entering the
 * start point then calls win, which stores the time in the shared Settings and resets the run.
 * Pause state is read from Settings each frame, and a dead player keeps the game-over menu shown
 * until Restart runs init again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalGameScript : MonoBehaviour
{
    #region serialized variables
    public Text timer;
    public GameObject pressAnyKey;
    public GameObject startPoint;
    public GameObject endPoint;
    public CharacterController characterController;
    public Canvas gameOverMenu;
    public Player player;
    #endregion
    private float minutes;
    private float seconds;
    private float tenths;
    private bool started;
    private bool update;
    private float elapsedTime;

    /// <summary>
    /// The update flag is stored for Update's timing check, but init always leaves started false,
    /// so timing still waits for a key press.
    /// </summary>
    public void init(bool update = false)
    {
        // UI state
        timer.text = "00:00:00";

        // Puzzle state
        transform.position = startPoint.transform.position;
        startPoint.SetActive(false);
        endPoint.SetActive(true);
        transform.LookAt(endPoint.transform);
        gameOverMenu.gameObject.SetActive(false);
        pressAnyKey.SetActive(true);
        elapsedTime = 0;
        started = false;
        player.isAlive = true;
        this.update = update;
    }

    void Start()
    {
        // Unity treats unassigned or destroyed object references as false, so a missing link stops
        // setup here before init would dereference it.
        if (!timer || !pressAnyKey || !startPoint || !endPoint || !player || !gameOverMenu || !characterController)
        {
            throw new UnityException("GlobalGameScript :: ERROR : Please provide all the required external objects");
        }
        init(false);
    }

    // Update is called once per frame
    void Update()
    {
        player.pause = Settings.getIsMenuOpen();
        Cursor.visible = player.pause;
        if (!player.pause)
        {
            if (Input.GetButton("Restart"))
            {
                elapsedTime = 0;
                pressAnyKey.SetActive(true);
                init(true);
            }
            else if (player.isAlive)
            {
                // Excluding Cancel keeps the key that opens the menu from starting the clock.
                if (Input.anyKey && !started && !Input.GetButton("Cancel"))
                {
                    print("Run started");
                    started = true;
                    update = true;
                    pressAnyKey.SetActive(false);
                }

                if (started && update)
                {
                    elapsedTime += Time.deltaTime;

                    // For 125.37 seconds elapsed, minutes is 2, seconds is 5 and tenths is
                    // floor(1253.7 % 10) = 3, which displays as 02:05:3.
                    minutes = Mathf.Floor(elapsedTime / 60);
                    seconds = Mathf.Floor(elapsedTime % 60);
                    tenths = Mathf.Floor(elapsedTime * 10f % 10);
                    timer.text = string.Format("{0:00}:{1:00}:{2:0}", minutes, seconds, tenths);
                }

                // While the player is alive, any open game-over menu is hidden again, so after a
                // Restart the menu closes on the next frame.
                if (gameOverMenu.gameObject.activeSelf)
                {
                    gameOverMenu.gameObject.SetActive(false);
                }
            }
            else
            {
                lose();
            }
        }
    }

    public void setStep(GameObject endPoint)
    {
        endPoint.SetActive(false);
        startPoint.SetActive(true);
    }

    public void finish()
    {
        print("run finished!");
        init(false);
    }

    public void win()
    {
        // The hasWon check stops a second win from overwriting the stored time before the menu's
        // wonMenuDone clears the flag.
        if (!Settings.hasWon)
        {
            // This uses the same split as the timer display, with integer casts, so the stored
            // values match what the player last saw.
            Settings.win((int) Mathf.Floor(elapsedTime / 60), (int) elapsedTime % 60, (int) (elapsedTime * 10) % 10);
            init(false);
        }
    }

    public void lose()
    {
        gameOverMenu.gameObject.SetActive(true);
    }
}
