using UnityEngine;

public class Tronc : ObjetTuable
{

    protected override void Start()
    {
        base.Start();

        transform.position = new Vector3(transform.position.x, transform.position.y, 1+ transform.position.y/10);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override int TakeDamage(int dg, Personnage responsable)
    {
        // A hit above armour by the player or one of its followers yields one wood to the player and
        // deals 2 damage; when its wood is full the hit does no damage. Anyone else's hit is plain.
        Joueur j = (responsable && responsable.meneur ? responsable.meneur : responsable) as Joueur;
        if (j && dg > armure)
        {
            if (j.ModifieRessource(1, eRessource.bois) > 0)
            {
                dg = 2;
            }
            else
            {
                dg = 0;
            }
        }
        return base.TakeDamage(dg, responsable);
    }

    protected override void Mort(Personnage responsable)
    {
        Destroy(gameObject);
    }
}
