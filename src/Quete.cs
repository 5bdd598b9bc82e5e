/*
 * Quest placed under an NPC. When the player enters its trigger, it shows a dialogue with an
 * accept answer, or with the locked answer when its conditions are not met. It is completable only
 * when its targets are dead, its listed followers have been brought over, and the player holds at
 * least the meat, wood, money and follower count it asks for. Accepting a completable quest makes
 * the parent NPC follow the player (unless it is a merchant), takes the costs and destroys the
 * quest object.
 */
using UnityEngine;

public class Quete : MonoBehaviour
{
    [SerializeField, TextArea(3, 10)]
    protected string text;

    [SerializeField, TextArea(3, 10)]
    protected string reponseLock;

    [SerializeField, TextArea(3, 10)]
    protected string reponseOk;

    [SerializeField, TextArea(3, 10)]
    protected string reponseNon;

    [SerializeField]
    private int nbSuiveur;

    [SerializeField]
    private Personnage[] listeATuer;

    [SerializeField]
    protected int viande;

    [SerializeField]
    protected int bois;

    [SerializeField]
    protected int argent;

    [SerializeField]
    protected Joueur joueur;

    [SerializeField]
    private Personnage[] listeSuiveurs;

    /// <summary>
    /// Cached by isQueteCompletable. ChoixOui reads this value, so it reflects the check made when
    /// the dialogue opened.
    /// </summary>
    protected bool bCompletable;

    protected bool bMarchand;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        if (!joueur)
        {
            joueur = GameObject.FindGameObjectWithTag("Player").GetComponent<Joueur>();
        }
    }

    // Update is called once per frame
    protected virtual void Update()
    {

    }

    /// <summary>
    /// Targets count as dead if each is missing or bMort. One exception: the first entry of
    /// listeSuiveurs, when it is on the player's side, is never required to die.
    /// </summary>
    protected bool isQueteCompletable()
    {
        bool cibleMorte = true;
        if (listeATuer != null && listeATuer.Length > 0)
        {
            foreach (Personnage personnage in listeATuer)
            {
                if (personnage && !personnage.bMort)
                {
                    //on ne tue pas le premier suiveur
                    if (listeSuiveurs.Length > 0 && personnage == listeSuiveurs[0] && personnage.camp == eCamp.joueur)
                        continue;

                    cibleMorte = false;
                    break;
                }
            }
        }

        bool suiveurMort = true;
        if(listeSuiveurs != null && listeSuiveurs.Length > 0)
        {
            //on prend tous les follower, à ramener
            foreach(Personnage suiveur in listeSuiveurs)
            {
                // Each listed follower must be on the player's side. The only other accepted case
                // is the first kill target, once it is dead.
                if(suiveur &&suiveur.camp != eCamp.joueur)
                {
                    //on a un seul ennemi, il est tué, donc ils ont tous été ramenés
                    if (listeATuer.Length > 0 && suiveur == listeATuer[0] && suiveur.bMort)
                        continue;

                    suiveurMort = false;
                    break;

                }
            }
        }
                
        // Each cost only needs to be covered, not matched exactly. A cost of 0 always passes.
        bool viandeOk = viande <= joueur.viande;
        bool boisOk = bois <= joueur.bois;
        bool argentOk = argent <= joueur.argent;
        bool suiveurOk = nbSuiveur <= joueur.nbSuiveur;

        bCompletable = cibleMorte && suiveurMort && viandeOk && boisOk && argentOk && suiveurOk;
        return bCompletable;

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (joueur == collision.GetComponent<Joueur>())
        {
            LaunchQuete();
        }

    }

    /// <summary>
    /// Only one price is shown on the accept answer, the first non-zero one in the order money,
    /// wood, meat. The check and the deduction still use all three.
    /// </summary>
    protected virtual void LaunchQuete()
    {
        if(argent > 0)
        {
            LaunchQuete(text,  reponseOk + " (" + argent+" brass)", reponseNon);
        }
        else if(bois > 0)
        {
            LaunchQuete(text,  reponseOk + " (" + bois + " wood)", reponseNon);
        }
        else if(viande > 0)
        {
            LaunchQuete(text,  reponseOk + " (" + viande + " meat)", reponseNon);
        }
        else
        {
            LaunchQuete(text,  reponseOk, reponseNon);
        }
    }
    
    protected void LaunchQuete(string _text, string _reponseOk, string _reponseNon)
    {
        //nettoie le nom
        string nom = string.Empty + GetComponentInParent<NPC>().nom;
        nom = nom.Substring(3) +": ";

        if (isQueteCompletable())
        {
            joueur.LaunchChoix(this, nom + _text, _reponseOk, _reponseNon);
        }
        else
        {
            // A locked quest offers only reponseLock. Choosing it calls ChoixOui, which does
            // nothing more than unfreeze the player, because bCompletable is false.
            joueur.LaunchChoix(this, nom + _text, reponseLock);
        }

        joueur.Stop(true);
    }

    public virtual void ChoixOui()
    {
        joueur.Stop(false);

        if (bCompletable)
        {
            // NewLeader runs before the costs are taken, so the player's follower count and caps
            // rise first.
            if(!bMarchand)
                GetComponentInParent<NPC>().NewLeader(joueur);

            if (viande > 0)
            {
                joueur.ModifieRessource(-viande, eRessource.viande);
            }
            if (bois > 0)
            {
                joueur.ModifieRessource(-bois, eRessource.bois);
            }
            if (argent > 0)
            {
                joueur.ModifieRessource(-argent, eRessource.argent);
            }

            // A merchant quest stays in place so it can be used again.
            if (!bMarchand)
                Destroy(gameObject);
        }
    }

    public virtual void ChoixNon()
    {
        joueur.Stop(false);
    }

}
