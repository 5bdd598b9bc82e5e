/*
 * A rabbit: a patrolling animal that stops colliding when killed and gives 8 meat if the killer
 * was the player.
 */
using UnityEngine;

public class Lapin : Animal
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }
    protected override void Mort(Personnage responsable)
    {
        base.Mort(responsable);
        GetComponent<CircleCollider2D>().enabled = false;
        // The cast yields null for any other killer, so only the player gains meat.
        Joueur j = responsable as Joueur;
        if(j)
        {
            j.ModifieRessource(8, eRessource.viande);
        }
    }
}
