using UnityEngine;

public class DeathZone : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only logs the contact; hazards end a run through the "GameOver" trigger tag handled in
    /// PlayerMovement.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        print("Collision detected in DeathZone Collision");
    }
}
