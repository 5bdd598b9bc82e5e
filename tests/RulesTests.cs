/*
 * Drives a fresh game per test through Jeu.Nouvelle and checks the rules that combat, resources,
 * quests and the drakkar depend on. Each test first sets up the state it needs directly, through
 * calls such as Recrute, ModifieRessource or Engine.SetField. It then plays scripted inputs with
 * Joue. Finally it checks the text that Joue or Ecran returns (HUD lines, sounds, damage and
 * status lines) together with fields on the player, the NPCs and the objects.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: locks, caps, tiers, cooldowns and camps.
/// </summary>
public class RulesTests
{
    [Fact]
    public void StrikesWaitForTheCooldownAndNpcsFightBack()
    {
        Partie p = Jeu.Nouvelle();
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"I'll come back\"", p.Joue("left 1.3"));
        p.Joue("yes", "left 0.4");
        // Two Fire presses only 0.2 s apart must produce a single "degat Eirik", so the second
        // press falls inside the strike cooldown.
        string sortie = p.Joue("wait 0.1");
        Engine.PressButton("Fire");
        sortie += p.Joue("wait 0.2");
        Engine.PressButton("Fire");
        sortie += p.Joue("wait 0.1");
        Assert.Single(Regex.Matches(sortie, "degat Eirik"));
        // Being struck makes Eirik take the player as his enemy and switch to attacking.
        Assert.Equal(p.joueur, p.eirik.ennemi);
        Assert.Equal(eState.attaque, p.eirik.etat);
        // An NPC strikes about every 0.5 s: the base cooldown, a small malus and some jitter.
        Assert.InRange(Regex.Matches(p.Joue("wait 2.7"), "degat Joueur").Count, 5, 6);
    }

    [Fact]
    public void StrikesSpareTheirOwnCamp()
    {
        Partie p = Jeu.Nouvelle();
        p.Recrute(p.eirik);
        // With Eirik in the player's camp, the punch still plays its sound but deals no damage, so
        // Eirik keeps his 4 pv.
        string sortie = p.Joue("left 1.3", "fire");
        Assert.Contains("sound Joueur/poing", sortie);
        Assert.DoesNotContain("degat Eirik", sortie);
        Assert.Equal(4, p.eirik.pv);
    }

    [Fact]
    public void AFullLeaderCutsNoMoreWood()
    {
        Partie p = Jeu.Nouvelle();
        // Starting at 9 wood, the first strike fills the solo cap of 10.
        p.joueur.ModifieRessource(9, eRessource.bois);
        Tronc tronc = p.AbatArbre();
        p.Joue("fire");
        // The second strike is refused with a thought, so the wood stays at 10 and the trunk stays
        // at 4 pv.
        Assert.Contains("HUD/Pensee \"I need some men, I can't carry anymore wood\"", p.Joue("fire"));
        Assert.Equal(10, p.joueur.bois);
        Assert.Equal(4, tronc.pv);
    }

    [Fact]
    public void QuestsStayLockedUntilTheirTermsAreMet()
    {
        Partie p = Jeu.Nouvelle();
        string ecran = p.Joue("up 0.8", "wait 0.2", "left 1.5");
        Assert.Contains("HUD/Dialogue \"Herleif: A wolf eats my goats.", ecran);
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"I'll come back\"", ecran);
        Assert.DoesNotContain("Bouton1", ecran);
        p.Joue("yes");
        // Answering that button recruits nobody.
        Assert.Equal(0, p.joueur.nbSuiveur);
        // The wolf is killed directly, so coming back unlocks the "It's dead" answer.
        p.loup.TakeDamage(3, p.joueur);
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"It's dead\"", p.Joue("right", "wait 0.2", "left 0.6"));

        // Five wood is not enough to unlock the next offer, so "yes" there grants no shipwright.
        p.joueur.ModifieRessource(5, eRessource.bois);
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"I'll come back\"", p.Joue("no", "right 3.5"));
        p.Joue("yes");
        Assert.False(p.joueur.bShipwright);
    }

    [Fact]
    public void CapsGrowWithTheGroup()
    {
        Partie p = Jeu.Nouvelle();
        // ModifieRessource returns the amount actually applied: +15 on an empty stock with a cap
        // of 10 applies 10, and a further +1 applies 0.
        Assert.Equal(10, p.joueur.ModifieRessource(15, eRessource.bois));
        Assert.Equal(0, p.joueur.ModifieRessource(1, eRessource.bois));
        p.Recrute(p.eirik);
        // One follower raises the wood cap from 10 to 20.
        Assert.Contains("HUD/Stats/wood \"10/20\"", p.Joue("wait 0.1"));
        Assert.Equal(50, p.joueur.ModifieRessource(60, eRessource.viande));
        // Removing 20 from a stock of 10 applies only -10.
        Assert.Equal(-10, p.joueur.ModifieRessource(-20, eRessource.bois));
        // A follower's death lowers the cap below the stock: a gain then adds nothing and takes nothing.
        p.eirik.TakeDamage(4, p.loup);
        Assert.Equal(0, p.joueur.ModifieRessource(8, eRessource.viande));
        Assert.Equal(50, p.joueur.viande);
    }

    [Fact]
    public void HeartsCountQuarters()
    {
        Partie p = Jeu.Nouvelle();
        // Each visible heart holds up to four quarters, so after the damage the display reads
        // 4+4+2 = 10 quarters, with the last two hearts hidden.
        p.joueur.TakeDamage(10, p.loup);
        Assert.Contains("hearts: coeur4 coeur4 coeur2 hidden hidden", p.Ecran());
    }

    [Fact]
    public void TheDrakkarNeedsEachTiersCrew()
    {
        Partie p = Jeu.Nouvelle();
        p.joueur.ModifieRessource(10, eRessource.bois);
        p.drakkar.pv = 20;
        // The first strike on the drakkar adds one pv, going from 20 to 21.
        p.Joue("down 1.5", "down 0.5", "wait 0.4", "fire");
        Assert.Equal(21, p.drakkar.pv);
        // A second strike at this tier is refused for lack of crew, so the pv does not move.
        Assert.Contains("HUD/Pensee \"I need some menpower! Alone I'm too slow\"", p.Joue("fire"));
        Assert.Equal(21, p.drakkar.pv);

        // Tier 5 with six followers still needs the shipwright flag before a strike adds pv.
        Engine.SetField(p.drakkar, "idPalier", 5);
        p.joueur.nbSuiveur = 6;
        Assert.Contains("HUD/Pensee \"I need a shipwright to know how to finish it\"", p.Joue("ok", "wait 0.4", "fire"));
        p.joueur.bShipwright = true;
        p.Joue("ok", "wait 0.4", "fire");
        Assert.Equal(22, p.drakkar.pv);

        // At tier 8, with 100 pv and 16 followers, a strike ends the game.
        Engine.SetField(p.drakkar, "idPalier", 8);
        p.drakkar.pv = 100;
        p.joueur.nbSuiveur = 16;
        Assert.Contains("HUD/Fin \"The drakkar sails away", p.Joue("wait 0.4", "fire"));
    }

    [Fact]
    public void AFollowersStrikeOnATrunkCountsAsItsLeaders()
    {
        Partie p = Jeu.Nouvelle();
        Tronc tronc = p.AbatArbre();
        p.Recrute(p.eirik);
        string sortie = p.Joue("wait 2", "fire", "wait 3");
        Assert.DoesNotContain("Exception", sortie);
        // The trunk is destroyed, which Unity's object-to-bool conversion reports as false.
        Assert.False(tronc);
        // Eirik's strikes credit the wood to the player, who ends with 3 wood while Eirik returns
        // to following.
        Assert.Equal(3, p.joueur.bois);
        Assert.Equal(eState.suit, p.eirik.etat);
    }

    [Fact]
    public void ALockedOfferSellsNothing()
    {
        Partie p = Jeu.Nouvelle();
        // Spending 6 silver leaves 4, which is too little, so the offer stays locked.
        p.joueur.ModifieRessource(-6, eRessource.argent);
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"I'll come back\"", p.Joue("right 1.2"));
        p.Joue("yes");
        Assert.False(p.joueur.bArme);
        // The merchant's stock of 1 remains unsold.
        Assert.Equal(1, p.einar.GetComponentInChildren<Marchand>().nbStock);
        Assert.Equal(4, p.joueur.argent);
    }

    [Fact]
    public void HeartsRiseAfterAMeal()
    {
        Partie p = Jeu.Nouvelle();
        p.joueur.TakeDamage(5, p.loup);
        p.joueur.ModifieRessource(3, eRessource.viande);
        // After about a minute with 3 meat, pv climbs to 16, which shows as four full hearts.
        Assert.Contains("hearts: coeur4 coeur4 coeur4 coeur4 hidden", p.Joue("wait 60.5"));
        Assert.Equal(16, p.joueur.pv);
    }

    [Fact]
    public void AFollowerStrikesNoMoreOnceItsTargetIsDead()
    {
        Partie p = Jeu.Nouvelle();
        p.Recrute(p.eirik);
        p.joueur.AddArme();
        string ecran = p.Joue("up 1", "wait 3", "fire");
        Assert.True(p.arbre.bMort);
        // No status line for Eirik may show Attaque once the tree is dead.
        Assert.DoesNotMatch("  Eirik: [^\n]*Attaque", ecran);
        Assert.Equal(eState.suit, p.eirik.etat);
    }

    [Fact]
    public void FollowersStopNearTheLeaderOrBehindANearOne()
    {
        Partie p = Jeu.Nouvelle();
        p.Recrute(p.eirik);
        p.Recrute(p.herleif);
        p.Joue("wait 4");
        foreach (NPC npc in new[] { p.eirik, p.herleif })
        {
            // After 4 s, each follower must have stopped near its target or behind a follower that
            // is near the leader, moving at less than 0.1.
            Assert.True(npc.procheCible || npc.suiveurProcheLeader);
            Assert.True(npc.GetComponent<Rigidbody2D>().velocity.magnitude < 0.1f);
        }
    }
}
