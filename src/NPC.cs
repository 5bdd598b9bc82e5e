/*
 * Non-player human that can join a leader. Each frame it runs a small state machine: attack uses
 * the combat AI, suit walks toward its leader, and any other state does nothing. NewLeader takes
 * on the leader's camp and registers with the player, and LacheLeader sets it back to neutral and
 * frozen. Being hit or ordered to fight switches it to attack and removes any quest under it. When
 * combat ends it goes back to following. On death it passes its loot to the killer and leaves the
 * player's list.
 */
using UnityEngine;

public class NPC : Humain
{
    public eViking nom;

    [SerializeField]
    private SpriteRenderer debug;

    private float attaqueCDMalus = 0.05f;
    private float attaqueCDRandom = 0.1f;

    /// <summary>
    /// Another follower touching this one that is already close to the leader. While it is set,
    /// this NPC stops as well, so followers queue up behind each other.
    /// </summary>
    public NPC suiveurProcheLeader = null;

    protected override void Start()
    {
        base.Start();
        InitDistSouhait(1.4f);
    }

    protected override void Update()
    {
        base.Update();

        if (bMort)
            return;

        switch (etat)
        {
            case eState.attaque:
                UpdateCombatAI();
                break;
            case eState.suit:
                UpdateSuitMeneur();
                break;
            default:
                UpdateIdle();
                break;
        }
    }

    private void UpdateIdle()
    {

    }

    protected override void InitCDAttaque()
    {
        base.InitCDAttaque();
        // Adds 0.05 plus a random amount up to 0.1 to the base cooldown, which spreads the
        // followers' strikes apart in time.
        cdAttaque += attaqueCDMalus + Random.Range(0, attaqueCDRandom);
    }

    private void UpdateSuitMeneur()
    {
        UpdateDistCible(meneur);

        // The chained neighbour is dropped as soon as it is no longer close to the leader itself.
        if (suiveurProcheLeader)
        {
            suiveurProcheLeader = suiveurProcheLeader.procheCible ? suiveurProcheLeader : null;
        }

        // Order matters: close to the leader means stop (green), touching a close follower means
        // stop (yellow), otherwise walk toward the leader (red).
        if (procheCible)
        {
            direction = Vector2.zero;
            debug.color = new Color(0, 1, 0);
        }
        else if (suiveurProcheLeader)
        {
            direction = Vector2.zero;
            debug.color = new Color(1, 1, 0);
        }
        else
        {
            direction = suiveurToCible.normalized;
            debug.color = new Color(1, 0, 0);
        }

        if (meneur)
        {
            UpdateMvt();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        NPC npc = collision.gameObject.GetComponent<NPC>();
        // A neighbour is only recorded if it is close to the leader when contact starts. Exit
        // clears it only when it is the same NPC.
        if (npc && npc.procheCible)
        {
            suiveurProcheLeader = npc;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        NPC npc = collision.gameObject.GetComponent<NPC>();
        if (npc == suiveurProcheLeader)
        {
            suiveurProcheLeader = null;
        }
    }

    public void NewLeader(Personnage lead)
    {
        meneur = lead;
        etat = eState.suit;
        camp = lead.camp;
        // Rotation stays frozen but position is released, unlike LacheLeader, which freezes
        // everything.
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        
        //Pour le tuto
        Joueur j = lead as Joueur;
        if (j)
        {
            j.AddFollower(this);
        }       
    }

    public void LacheLeader()
    {
        meneur = null;
        etat = eState.idle;
        camp = eCamp.neutre;
        body.constraints = RigidbodyConstraints2D.FreezeAll;
    }
    
    //fin du combat avec avec son leader
    protected override void FinCombat()
    {
        base.FinCombat();

        //il oublie le combat et retourne suivre son leader
        if(meneur)
            etat = eState.suit;
    }

    public void GoCombat(ObjetTuable cible)
    {
        ennemi = cible;
        etat = eState.attaque;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        // Joining a fight removes any quest under this NPC, including the hunger quest placed by
        // Joueur.
        RemoveQueteIfN();
    }


    public override int TakeDamage(int dg, Personnage responsable)
    {
        // Any damage turns the NPC on whoever dealt it before the damage is applied.
        GoCombat(responsable);
        return base.TakeDamage(dg, responsable);
    }

    private void RemoveQueteIfN()
    {
        Quete quete = GetComponentInChildren<Quete>();

        if (quete)
        {
            Destroy(quete.gameObject);
        }
    }

    protected override void Mort(Personnage responsable)
    {
        base.Mort(responsable);

        RemoveQueteIfN();

        GiveRessourceIfP(responsable);

        if (meneur)
        {
            // A leader is taken to be the player here, so it can leave the player's follower list.
            Joueur j = meneur as Joueur;
            j.RemoveFollower(this);
        }

    }

    /// <summary>
    /// Loot for a human killer. A weapon goes through AddArme. A non-player takes the money
    /// directly with no cap, while the player gets it through ModifieRessource, capped at 999. The
    /// player also gets one unit of a child merchant's resource if its stock is above zero.
    /// </summary>
    protected void GiveRessourceIfP(Personnage responsable)
    {

        Humain humain = responsable as Humain;
        if (!humain)
            return;


        if (bArme)
            humain.AddArme();

        Joueur joueur = humain as Joueur;
        if (!joueur)
        {
            humain.argent += argent;
            return;
        }

        joueur.ModifieRessource(argent, eRessource.argent);

        Marchand marchand = GetComponentInChildren<Marchand>();
        if(marchand && marchand.nbStock > 0)
        {
            joueur.ModifieRessource(1, marchand.ressource);
        }

    }
}
