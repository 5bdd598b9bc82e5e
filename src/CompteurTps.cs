/*
 * A repeating timer: isTrigger is true on each frame where the countdown reaches zero, and the
 * countdown then restarts from tpsLoop.
 */
using UnityEngine;

public class CompteurTps : MonoBehaviour
{
    [SerializeField]
    private float tpsLoop = 0.1f;
    /// <summary>
    /// Starts at zero, so the first Update already triggers.
    /// </summary>
    private float tpsReste;
    private bool bTrigger;
    public bool isTrigger { get { return bTrigger; } }


    void Start()
    {
        
    }

    void Update()
    {
        tpsReste -= Time.deltaTime;
        if(tpsReste <= 0 ){
            bTrigger = true;
            tpsReste = tpsLoop;
        }else{bTrigger = false;}
    }
}
