/*
 * Wolf. It starts attacking when an object tagged Player enters its trigger and runs the combat AI
 * each frame while it attacks. Its hit sound depends on whether the target is a Personnage. On
 * death its capsule collider is turned off.
 */
using UnityEngine;

public class loup : Animal
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if (bMort)
            return;

        if (etat == eState.attaque)
        {
            UpdateCombatAI();
            // The Move flag is forced off every frame while attacking, after the combat AI has
            // run.
            anim.SetBool("Move", false);
        }
    }

    protected override void PlaySonCoup(ObjetTuable objetTuable)
    {
        Personnage personnage = objetTuable as Personnage;

        if(personnage)
        {
            sonBlessure.PlaySonRandom();
        }
        else
        {
            sonPoing.PlaySonRandom();
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            etat = eState.attaque;
            // The target is whatever Personnage sits on the colliding object. The tag check alone
            // decides whether to attack.
            ennemi = collision.GetComponent<Personnage>();
        }
    }
    

    protected override void Mort(Personnage responsable)
    {
        base.Mort(responsable);

        // The collider is turned off after base.Mort, so the dead wolf stops colliding.
        GetComponent<CapsuleCollider2D>().enabled = false;
    }

    protected override void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0); 
        base.OnDrawGizmos();
    }

}
