/*
 * Plays a list of audio sources one at a time, keeps track of the current index and shows the
 * playing object's name. Update follows the shared music setting and moves to the next track on a
 * fresh Next Track press. It also moves to the next track when the current one ends while the
 * application has focus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MusicScript : MonoBehaviour
{
    #region SerializedObject
    public AudioSource[] tracks;
    public Text trackName;
    #endregion
    private bool isButtonHeld;
    /// <summary>
    /// The value -1 means nothing has played yet, so Play has no previous track to stop.
    /// </summary>
    private int playingTrackId = -1;
    private bool isMusicEnabled = true;
    public void Play(int trackId)
    {
        // Asking for the track that is already playing does nothing, so repeated calls do not
        // restart it.
        if (!tracks[trackId].isPlaying)
        {
            if (playingTrackId != -1)
            {
                tracks[playingTrackId].Stop();
            }
            playingTrackId = trackId;
            tracks[trackId].Play();
            trackName.text = tracks[trackId].gameObject.name;
        }
    }

    public void Stop()
    {
        tracks[playingTrackId].Stop();
    }

    public void Next()
    {
        // After the last track, playback wraps to index 0. With three tracks, for example, index 2
        // moves to 0.
        if (playingTrackId < tracks.Length - 1)
        {
            this.Play(playingTrackId + 1);
        }
        else
        {
            this.Play(0);
        }
    }

    void Start()
    {
        this.Play(0);
    }

    void Update()
    {
        if (Settings.isMusicEnabled && !isMusicEnabled)
        {
            Play(0);
            isMusicEnabled = true;
        }
        else if (!Settings.isMusicEnabled && isMusicEnabled)
        {
            Stop();
            isMusicEnabled = false;
        }
        // Edge-triggered: holding the button skips only one track; nothing plays while music is off.
        if (Input.GetButton("Next Track"))
        {
            if (!isButtonHeld && isMusicEnabled)
            {
                this.Next();
                isButtonHeld = true;
            }

        } else
        {
            isButtonHeld = false;
        }


        // Because of the focus check, tracks are not advanced automatically while the application
        // is unfocused.
        if (isMusicEnabled && !tracks[playingTrackId].isPlaying && Application.isFocused)
        {
            this.Next();
        }
        
    }
}
