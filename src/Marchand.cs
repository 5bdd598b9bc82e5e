/*
 * A merchant quest that sells stock. While stock remains, the offer shows its price and accepting
 * grants one unit of the resource, or a weapon. When stock is out, a different dialogue is shown;
 * accepting it makes the parent NPC follow the player and removes the merchant.
 */
using UnityEngine;

public class Marchand : Quete
{
    [TextArea(3, 10)]
    [SerializeField]
    private string textStockOut;
    [TextArea(3, 10)]
    [SerializeField]
    private string reponseOkStockOut;
    [TextArea(3, 10)]
    [SerializeField]
    private string reponseNonStockOut;

    /// <summary>
    /// Units left to sell; with 3, the third purchase brings it to 0 and switches the dialogue.
    /// </summary>
    public int nbStock = 3;
    public eRessource ressource = eRessource.bois;

    protected override void Start()
    {
        base.Start();
        bMarchand = true;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void LaunchQuete()
    {
        if (nbStock > 0)
        {
            // The accept label gets the price from argent appended.
            LaunchQuete(text, reponseOk + " ("+argent+" brass)", reponseNon);
        }else
        {
            LaunchQuete(textStockOut, reponseOkStockOut, reponseNonStockOut);
        }
    }

    public override void ChoixOui()
    {
        // A locked offer only closes the dialogue, as in the base.
        if (!bCompletable)
        {
            base.ChoixOui();
        }
        else if (nbStock > 0)
        {
            base.ChoixOui();
            if(ressource == eRessource.arme)
            {
                joueur.AddArme();
            }else
            {
                joueur.ModifieRessource(1, ressource);
            }
            // Stock falls after the grant; base.ChoixOui runs first in every branch.
            nbStock--;
        }else
        {
            base.ChoixOui();
            GetComponentInParent<NPC>().NewLeader(joueur);
            Destroy(gameObject);
        }
    }
}
