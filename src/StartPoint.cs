using UnityEngine;

public class StartPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Hidden until the goal is reached, since touching it while active wins the run.
        gameObject.SetActive(false);
    }

    #region SerializedObjects
    public GlobalGameScript globalGameScript;
    #endregion

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter()
    {
        print("collision detected by the startPoint");
        // Fires on any trigger contact, so it must stay inactive until setStep enables it.
        globalGameScript.win();
    }
}
