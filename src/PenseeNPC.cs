/*
 * A temporary thought bubble tied to a world object. It follows that object on screen each frame
 * and destroys itself five seconds after Init.
 */
using UnityEngine;

public class PenseeNPC : Pensee
{
    private float tpsPenseNPC;
    private GameObject ancre;

    protected override void Start()
    {
        base.Start();

    }

    protected override void Update()
    {
        base.Update();
        // A zero timer means Init has not run, so the bubble neither counts down nor expires.
        if(tpsPenseNPC>0)
        {
            tpsPenseNPC -= Time.deltaTime;
            if(tpsPenseNPC<=0)
            {
                Destroy(gameObject);
            }
        }
        if (ancre)
        {
            Vector2 viewportPosition = Camera.main.WorldToViewportPoint(ancre.transform.position);
            // Same viewport-to-screen scaling as the dialogue box.
            transform.position = new Vector2(viewportPosition.x * Screen.width, viewportPosition.y * Screen.height);
        }
        
    }

    public void Init(GameObject _ancre, string txt)
    {
        tpsPenseNPC = 5f;
        ancre = _ancre;
        // This calls the inherited one-argument Init to set the text.
        Init(txt);
    }
}
