/*
 * Any object entering this trigger makes the game controller hide this endpoint and show the start
 * point.
 */
using UnityEngine;

public class EndPoint : MonoBehaviour
{
    #region SerializedObjects
    public GlobalGameScript globalGameScript;
    #endregion

    private void OnTriggerEnter()
    {
        print("collision detected by the endpoint");
        globalGameScript.setStep(gameObject);
    }
}
