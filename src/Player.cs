/*
 * Holds per-player state that other scripts read and write: alive, paused, climbing and fall
 * timing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    public float fallStart;
    public float timeInTheAir;
    public int difficulty;
    public bool isClimbing;
    public Canvas HUD;
    public bool isAlive = true;
    public bool isMenuOpen = true;
    public int level = -1;
    public bool pause = true;
}
