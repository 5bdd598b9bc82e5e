using UnityEngine;

public class Tronc : ObjetTuable
{

    public Tronc(): base()
    {

    }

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
        Joueur j = responsable as Joueur;
        // A player hit above armour yields one wood and deals 2 damage; when wood is full the hit
        // does no damage.
        if (responsable && dg > armure)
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
