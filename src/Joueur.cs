/*
 * Player character. Each frame it reads input to move and attack, and it keeps meat, wood, money,
 * health and a list of NPC followers. Two timers drain faster as followers join. The hunger timer
 * eats one meat, or drops the last follower when meat runs out. The tension timer makes a random
 * follower complain. Every resource change goes through ModifieRessource, which clamps to caps
 * that grow with the follower count and then refreshes the HUD. Quests call LaunchChoix, which
 * freezes the player through Stop, and ChoixOui/ChoixNon send the answer back to the quest that
 * opened the dialogue.
 */
using System.Collections.Generic;
using UnityEngine;

public class Joueur : Humain
{
    [SerializeField]
    protected PlayRandomSon sonMange;

    [SerializeField]
    private GameObject queteFaimPrefab;

    [SerializeField]
    private Interface hud;

    private bool bStopped = false;

    [SerializeField]
    private Spawn spawn;

    [SerializeField]
    private sonCadence sonPas;

    /// <summary>
    /// Set once a follower named _10Geir joins through AddFollower.
    /// </summary>
    public bool bShipwright = false;

    public int viande;

    public int bois;

    public int nbSuiveur;

    /// <summary>
    /// Seconds left before the next meal. UpdateConsoViande drains it and Mange resets it to
    /// tpsFaimBase.
    /// </summary>
    private float tpsFaim;

    //temps avant de lancer une plaitne
    private float tpsAvantTension;

    /// <summary>
    /// Quest that last opened a dialogue through LaunchChoix. ChoixOui and ChoixNon forward to it,
    /// so one of those must have run first.
    /// </summary>
    private Quete queteActive;

    List<NPC> listeSuiveurs = new List<NPC>();

    /// <summary>
    /// Starting caps only. CalculMax overwrites meat and wood from the follower count, while the
    /// money and health caps stay fixed.
    /// </summary>
    private int viandeMax = 25;
    private int boisMax = 10;
    private int argentMax = 999;
    private int santeMax = 20;

    
    private float tpsFaimBase = 60;
    private float tpsAvantTensionBase = 60;


    /// <summary>
    /// Complaints only start with two or more followers. Below that the timer is not touched at
    /// all.
    /// </summary>
    private void UpdateTension()
    {
        if (nbSuiveur < 2)
            return;

        // Each follower speeds up the countdown. With 3 followers the 60 s base is used up in
        // about 20 s, so a complaint comes roughly every 20 s.
        tpsAvantTension -= Time.deltaTime*nbSuiveur;
        if (tpsAvantTension < 0)
        {
            // The int overload of Random.Range excludes its upper bound, so id lands between 0 and
            // nbSuiveur - 1. It indexes listeSuiveurs, so the list and the counter must stay in
            // step.
            LaunchRandomPlainte(Random.Range(0, nbSuiveur));
            InitTpsTension();
        }
    }

    /// <summary>
    /// Picks one of twelve lines at random (0 to 11). Case 11 falls to the default, then the line
    /// is shown above that follower, prefixed with its name.
    /// </summary>
    private void LaunchRandomPlainte(int id)
    {
        string pensee = listeSuiveurs[id].nom + ": ";
        switch (Random.Range(0,12))
        {
            case 0:
                pensee += "Shut up!";
                break;
            case 1:
                pensee += "I can't stand you!";
                break;
            case 2:
                pensee += "You think you better than me!";
                break;
            case 3:
                pensee += "Stop farting!";
                break;
            case 4:
                pensee += "Don't touch my stuff you moron!";
                break;
            case 5:
                pensee += "You stink!";
                break;
            case 6:
                pensee += "I'm hungry!";
                break;
            case 7:
                pensee += "I need some fight";
                break;
            case 8:
                pensee += "When do we built our drakkar?";
                break;
            case 9:
                pensee += "I need to poop";
                break;
            case 10:
                pensee += "I'm the second move away!";
                break;
            default:
                pensee += "I'm tired";
                break;
        }
        hud.LaunchPenseeNPC(listeSuiveurs[id].gameObject, pensee);
    }

    private void UpdateConsoViande()
    {
        // The player plus every follower eats. Alone a meal comes every 60 s, and with 2 followers
        // the timer runs three times as fast, so every 20 s.
        tpsFaim -= Time.deltaTime*(nbSuiveur+1);
        if (tpsFaim <= 0)
        {
            Mange();
        }
    }

    private void InitTpsTension()
    {
        tpsAvantTension = tpsAvantTensionBase;
    }

    private void InitTpsFaim()
    {
        tpsFaim = tpsFaimBase;
    }

    /// <summary>
    /// One meal. If meat is left, it eats one unit and heals 1 point, up to santeMax. Without meat,
    /// the most recently added follower leaves instead. In both cases the hunger timer restarts.
    /// </summary>
    private void Mange()
    {
        print("Mange");
        if (viande > 0)
        {
            viande--;
            sonMange.PlaySonRandom();
            pv = Mathf.Min(santeMax, pv + 1);
            UpdateStats();

            // Fires only when this meal takes the stock from 3 to 2. LaunchPensee also stops the
            // player until CachePensee is called.
            if (viande == 2)
            {
                LaunchPensee("I'm running low on food");
            }
        }
        else if (nbSuiveur > 0)
        {
            RemoveFollower();
        }

        InitTpsFaim();
    }

    //Pour le tuto
    public void AddFollower(NPC suiveur)
    {
        // Besides adding the follower, this one unlocks the plan in the HUD and sets bShipwright.
        // NPC.NewLeader calls this method whenever its new leader is the player.
        if(suiveur.nom == eViking._10Geir)
        {
            hud.AddPlan();
            bShipwright = true;
        }

        listeSuiveurs.Add(suiveur);
        ModifieNbFollower(1);
    }

    /// <summary>
    /// Every change to the follower count goes through here, so the caps and the HUD follow the new
    /// count.
    /// </summary>
    private void ModifieNbFollower(int nb)
    {
        nbSuiveur += nb;
        CalculMax();

        UpdateStats();
    }

    public void RemoveFollower(NPC lacheur)
    {
        listeSuiveurs.Remove(lacheur);
        ModifieNbFollower(-1);
    }

    /// <summary>
    /// Called when a meal finds no meat. It takes the last follower in the list, makes it drop its
    /// leader (neutral camp, rigidbody frozen) and shows its complaint. It then places a new hunger
    /// quest as a child at its local origin, so that NPC can be recruited again through that quest.
    /// </summary>
    private void RemoveFollower()
    {
        int id = listeSuiveurs.Count - 1;
        listeSuiveurs[id].LacheLeader();
        hud.LaunchPenseeNPC(listeSuiveurs[id].gameObject, listeSuiveurs[id].nom+": I'm hungry, I won't move");
        GameObject hungry = Instantiate(queteFaimPrefab);
        hungry.transform.parent = listeSuiveurs[id].transform;
        hungry.transform.localPosition = Vector3.zero;

        listeSuiveurs.RemoveAt(id);
        ModifieNbFollower(-1);
    }

    private void CalculMax()
    {
        // Caps grow in steps with the follower count. With 2 followers, meat is capped at 75 and
        // wood at 30. Lowering the caps does not cut stock already held; later gains simply add
        // nothing until the stock is below the cap.
        viandeMax = 25 * (1 + nbSuiveur);
        boisMax = 10 * (1 + nbSuiveur);
    }

    // Start is called before the first frame update
    protected override void Start()
    {
        // The caps must be computed before UpdateStats, because the HUD shows boisMax.
        base.Start();

        CalculMax();
        UpdateStats();
        InitTpsFaim();
        InitTpsTension();

        // Health starts full only after base.Start, so whatever the base class sets is replaced.
        pv = santeMax;

    }

    /// <summary>
    /// Once the player is armed, a new weapon goes to the first unarmed follower in list order. If
    /// every follower is armed, the weapon is lost. NPC.GiveRessourceIfP calls this when an armed
    /// NPC is killed.
    /// </summary>
    public override void AddArme()
    {
        if (bArme)
        {
            for(int i = 0; i < nbSuiveur; i++)
            {
                if(!listeSuiveurs[i].bArme)
                {
                    listeSuiveurs[i].AddArme();
                    break;
                }
            }
        }
        else
        {
            base.AddArme();
        }

    }

    // Update is called once per frame
    protected override void Update()
    {
        // While dead or stopped for a dialogue, everything is frozen: timers, movement, input and
        // the attack cooldown.
        if (bMort)
            return;

        if (bStopped)
            return;

        UpdateConsoViande();
        UpdateTension();

        // The input direction must be set before base.Update and UpdateMvt read it.
        direction = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
       
        base.Update();

        UpdateMvt();
        if (bMouvement)
        {
            // Footstep sounds follow the distance covered this frame, not the time, so faster
            // movement plays steps more often.
            sonPas.avance(body.velocity.magnitude * Time.deltaTime);
        }

        if (Input.GetButtonDown("Cancel"))
        {
            hud.LaunchQuit();
        }

        if (Input.GetButtonDown("Fire") && cdAttaque <= 0)
        {
            Attack();
        }

        // The cooldown keeps going negative while idle. The attack check only needs it to be at or
        // below zero.
        cdAttaque -= Time.deltaTime;
    }

    /// <summary>
    /// Stop(true) also zeroes velocity and direction so the body does not keep sliding. Stop(false)
    /// hides the dialogue box.
    /// </summary>
    public void Stop(bool bStop)
    {
        bStopped = bStop;
        if(bStop)
        {
            body.velocity = Vector2.zero;
            direction = Vector2.zero;
        }
        else
        {
            hud.CacheDialogue();
        }
    }

    public void LaunchPensee(string pensee)
    {
        hud.InitPensee(pensee);
        Stop(true);
    }

    public void LaunchChoix(Quete quete, string txt, string reponse0)
    {
        // The one-answer form passes an empty second answer. Quete uses it for a locked quest,
        // which offers only reponseLock.
        LaunchChoix(quete, txt, reponse0, string.Empty);
    }

    public void LaunchChoix(Quete quete, string txt, string reponse0, string reponse1)
    {
        queteActive = quete;
        hud.InitDialogue(txt, reponse0, reponse1, quete.gameObject);
    }

    public void ChoixOui()
    {
        queteActive.ChoixOui();
    }

    public void ChoixNon()
    {
        queteActive.ChoixNon();
    }

    public void CachePensee()
    {
        hud.CachePensee();
        Stop(false);
    }

    public void LanceFin()
    {
        hud.LaunchFin();
    }
    

    private void UpdateStats()
    {
        // The meat cap is not shown, only the wood cap.
        hud.UpdateStats(viande, argent, bois, boisMax);
        hud.UpdateVie(pv);
    }

    /// <summary>
    /// Returns the amount actually applied, which may be less than requested. Tronc uses a zero
    /// return to tell that wood is full. Any kind not listed, including sante and arme, changes
    /// health clamped to santeMax.
    /// </summary>
    public int ModifieRessource(int nb, eRessource ressource)
    {
        int nbdonne;
        switch (ressource)
        {
            case eRessource.bois:
                nbdonne = ModifieRessourceSub(nb, ref bois, boisMax);
                break;
            case eRessource.argent:
                nbdonne = ModifieRessourceSub(nb, ref argent, argentMax);
                break;
            case eRessource.viande:
                nbdonne = ModifieRessourceSub(nb, ref viande, viandeMax);
                break;
            default:
                nbdonne = ModifieRessourceSub(nb, ref pv, santeMax);
                break;
        }

        UpdateStats();
        return nbdonne;
    }

    /// <summary>
    /// Clamps a change so the resource stays between 0 and ressourceMax. Example: wood 8 with cap
    /// 10 and nb 5 gives max 2, so it applies +2 and returns 2. With wood 3 and nb -5, it applies
    /// Max(-5, -3) = -3 and ends at 0. A resource already above its cap gains nothing.
    /// </summary>
    private int ModifieRessourceSub(int nb, ref int ressource, int ressourceMax)
    {
        //soit on rajoute, soit on enleve
        int nbdonne;
        if (nb > 0)
        {
            //on calcule avec ressourceMax-ressource
            int max = Mathf.Max(0, ressourceMax - ressource);
            nbdonne = Mathf.Min(max, nb);
        }
        else
        {
            nbdonne = Mathf.Max(nb, -ressource);
        }
        ressource = ressource + nbdonne;
        return nbdonne;
    }

    void GiveOrderToAllSuiveur(ObjetTuable objetTuable)
    {
        foreach (NPC suiveur in listeSuiveurs)
        {
            suiveur.GoCombat(objetTuable);
        }
    }

    protected override void AttaqueObjet(ObjetTuable objetTuable)
    {
        // Every follower is sent against the same target first, whatever it is.
        GiveOrderToAllSuiveur(objetTuable);

        // Unity objects convert to bool, so these are true only when the cast succeeds and the
        // object still exists.
        bool bTronc = objetTuable as Tronc;
        bool bArbre = objetTuable as Arbre;

        if (!bArme && bArbre)
        {
            LaunchPensee("I need an axe to cut this trees");
        }
        // Hint for an unarmed player about to finish a wolf that is down to 1 health.
        if (!bArme && objetTuable as loup && objetTuable.pv == 1)
        {
            LaunchPensee("I need to arm myself…");
        }
        if (bTronc && bois == boisMax)
        {
            LaunchPensee("I need some men, I can't carry anymore wood");
        }
        // Hitting anything other than a tree or trunk restarts the tension timer, so fighting
        // holds off complaints.
        if (!bTronc && !bArbre)
        {
            InitTpsTension();
        }
        base.AttaqueObjet(objetTuable);
    }

    public override int TakeDamage(int dg, Personnage responsable)
    {
        int dgFait = base.TakeDamage(dg, responsable);
        // The base class changes pv, and the HUD is then refreshed with the new value.
        hud.UpdateVie(pv);
        return dgFait;
    }

}
