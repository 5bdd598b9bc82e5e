/*
 * Tracks the repair of a shipwreck. A hit from the player counts as one repair step: it costs one
 * wood and adds one point. Points are grouped into tiers, and each tier needs a minimum number of
 * followers; tier 5 also needs a shipwright. The HUD shows the points as a percent, and passing
 * 100 starts the ending. Touching it with 10 or fewer points shows a hint thought.
 */
using UnityEngine;

public class Drakkar : ObjetTuable
{
    [SerializeField]
    private Stats statHud;
    [SerializeField]
    private Joueur joueur;
    /// <summary>
    /// One repair tier: the followers needed to repair within it and the point count it ends on.
    /// </summary>
    private struct Palier
    {
        public int nbSuiveurMin;
        public int nbPVMax;

        public Palier(int _nbSuiveurMin, int _nbPVMax)
        {
            nbSuiveurMin = _nbSuiveurMin;
            nbPVMax = _nbPVMax;
        }
    }
    /// <summary>
    /// Follower minimums rise 0, 1, 2, 3, 4, 6, 8, 12, 16, while the caps rise by 10 from 20 to
    /// 100.
    /// </summary>
    private Palier[] listePalier = {new Palier(0,20),
        new Palier(1,30),
        new Palier(2,40),
        new Palier(3,50),
        new Palier(4,60),
        new Palier(6,70),
        new Palier(8,80),
        new Palier(12,90),
        new Palier(16,100)
    };
    private bool bDialogueIntro = false;
    /// <summary>
    /// Index into listePalier; it only grows, in RepareDrakkar, and past the last tier no branch of
    /// the switch matches.
    /// </summary>
    private int idPalier = 0;
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            print("Drakkar");
            if(pv <= 10)
            {
                joueur.LaunchPensee("If I could repair that shipwreck I will sail the sea and conquer the lands");
            }
        }
    }

    /// <summary>
    /// A hit repairs instead of harming, and every path returns 0 damage dealt. With no wood, only
    /// a thought is shown.
    /// </summary>
    public override int TakeDamage(int dg, Personnage responsable)
    {
        if (joueur.bois == 0)
        {
            joueur.LaunchPensee("I need wood to repair this!");
            return 0;
        }
        switch (idPalier)
        {
            // Tier 0 needs no followers, so any hit made while holding wood repairs.
            case 0:
                RepareDrakkar();
                break;
            case 1:
                if (joueur.nbSuiveur >= listePalier[idPalier].nbSuiveurMin)
                {
                    RepareDrakkar();
                }
                else
                {
                    joueur.LaunchPensee("I need some menpower! Alone I'm too slow");
                }
                break;
            case 2:
            case 3:
            case 4:
                // Tiers 2 to 4 and tier 6 share the generic follower check.
                RepareIfPGeneric();
                break;
            case 5:
                if (joueur.bShipwright)
                {
                    RepareIfPGeneric();
                }
                else
                {
                    joueur.LaunchPensee("I need a shipwright to know how to finish it");
                }
                break;
            case 6:
                RepareIfPGeneric();
                break;
            case 7:
                if(joueur.nbSuiveur >= listePalier[idPalier].nbSuiveurMin)
                {
                    RepareDrakkar();
                }
                else
                {
                    joueur.LaunchPensee("I need more sailors!");
                }
                break;
            case 8:
                if (joueur.nbSuiveur >= listePalier[idPalier].nbSuiveurMin)
                {
                    RepareDrakkar();
                }
                else
                {
                    joueur.LaunchPensee("We need more warriors!");
                }
                break;
            default:
                break;
        }
        return 0;
    }
    private void RepareIfPGeneric()
    {
        if (joueur.nbSuiveur >= listePalier[idPalier].nbSuiveurMin)
        {
            RepareDrakkar();
        }
        else
        {
            joueur.LaunchPensee("We need some menpower! We're too slow");
        }
    }
    private void RepareDrakkar()
    {
        pv++;
        statHud.UpdateDrakkar(pv);
        // The tier advances only once pv passes the cap: a cap of 20 moves on at 21. In the last
        // tier, pv reaching 101 both advances and launches the ending.
        if (pv > listePalier[idPalier].nbPVMax)
        {
            idPalier++;
            if (pv >= 100)
            {
                joueur.LanceFin();
            }
        }
        // Wood is spent only after a successful repair, never when a follower or shipwright check
        // fails.
        joueur.ModifieRessource(-1, eRessource.bois);
    }
}
