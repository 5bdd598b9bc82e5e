/*
 * Checks each job of the game end to end, mostly by building a scene with Jeu.Nouvelle, driving it
 * with typed commands through Joue, and then checking the console text Joue captured (HUD lines,
 * sounds, damage lines, gizmos) or the state of the scene's objects. Several tests skip play by
 * calling game methods directly, such as AddArme, ModifieRessource, Recrute or TakeDamage, to
 * reach a situation quickly. The tests read the same static scene that Partie and the engine stubs
 * share.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the game, played from the example's commands.
/// </summary>
public class JobsTests
{
    [Fact]
    public void TitleThenControlsFreeThePlayer()
    {
        // The scene is built without Jeu.Nouvelle, so the title screen is still up and the first
        // "right" must leave the player at x = 0.
        Partie p = new Partie();
        Assert.Contains("HUD/Title \"[title screen]\"", p.Joue("right"));
        Assert.Equal(0f, p.joueur.transform.position.x);
        Assert.Contains("HUD/Controles \"Arrows walk", p.Joue("title"));
        // Only once the controls are dismissed does a walk move the player, and the stats show the
        // starting 10 brass that the merchant test later spends.
        Assert.Contains("HUD/Stats/brass \"10\"", p.Joue("controls", "right"));
        Assert.True(p.joueur.transform.position.x > 0.5f);
    }

    [Fact]
    public void CancelOpensTheQuitMenu()
    {
        Partie p = Jeu.Nouvelle();
        // While the quit menu is open, walking is ignored; "resume" closes it and gives movement
        // back.
        Assert.Contains("HUD/Quit \"Quit the game?\"", p.Joue("cancel", "right"));
        Assert.Equal(0f, p.joueur.transform.position.x);
        Assert.DoesNotContain("HUD/Quit", p.Joue("resume", "right"));
        Assert.True(p.joueur.transform.position.x > 0.5f);
        p.Joue("cancel", "quit");
        // Choosing quit from the menu must raise the engine's quit flag rather than end the test
        // process.
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ArrowsWalkTheLeaderWhoFacesItsWay()
    {
        Partie p = Jeu.Nouvelle();
        string ecran = p.Joue("left 1");
        Transform t = p.joueur.transform;
        Assert.InRange(t.position.x, -2f, -1.6f);
        // Facing left is done by mirroring the whole sprite tree with localScale.x = -1, which the
        // screen line reports as "mirrored".
        Assert.Equal(-1f, t.localScale.x);
        Assert.Contains("Joueur: viking at (-1.81, 0.00) mirrored", ecran);
        // Children follow the mirror because Transform.position scales a local offset by the
        // parent's lossy scale: a local x of 0.1 under a scale of -1 lands at the player's x -
        // 0.1, checked to 2 decimals.
        Assert.Equal(t.position.x - 0.1f, Jeu.Place(ecran, "Joueur/tete").x, 2);
        p.Joue("wait 0.3", "down 0.5");
        // Depth tracks height, so z equals y / 10; for example, y = -0.9 gives z = -0.09.
        Assert.Equal(t.position.y / 10f, t.position.z, 4);
        p.Joue("wait 0.3");
        // Once no key is held, the leader must come to rest rather than drift.
        Assert.True(p.joueur.GetComponent<Rigidbody2D>().velocity.magnitude < 0.01f);
    }

    [Fact]
    public void CameraFollowsScreenByScreen()
    {
        Partie p = Jeu.Nouvelle();
        p.Joue("left 0.7", "wait 0.2", "up 3");
        Assert.True(p.joueur.transform.position.y > 5f);
        // Mid-move the camera is between screens, still below the next one at y = 10.
        Assert.InRange(p.camera.transform.position.y, 0.1f, 9f);
        p.Joue("wait 3");
        // The camera settles one whole screen up: an orthographic size of 5 gives a view 2 * 5 =
        // 10 high. It never moves sideways while the player only climbed.
        Assert.InRange(p.camera.transform.position.y, 9.9f, 10f);
        Assert.Equal(0f, p.camera.transform.position.x);
    }

    [Fact]
    public void FireStrikesInFront()
    {
        Partie p = Jeu.Nouvelle();
        string sortie = p.Joue("up 1", "fire");
        Assert.Contains("sound Joueur/poing", sortie);
        // A bare-handed hit does 1 damage, taking the tree from 2 to 1.
        Assert.Contains("degat Arbre 1", sortie);
        Assert.Equal(1, p.arbre.pv);
    }

    [Fact]
    public void TreesNeedAnAxeAndDropATrunk()
    {
        Partie p = Jeu.Nouvelle();
        // Without an axe, the hit still lands but raises the axe thought, which "ok" must clear
        // before play goes on.
        Assert.Contains("HUD/Pensee \"I need an axe to cut this trees\"", p.Joue("up 1", "fire"));
        p.Joue("ok", "wait 0.4");
        p.joueur.AddArme();
        Assert.Contains("sound Joueur/bois", p.Joue("fire"));
        Assert.True(p.arbre.bMort);
        Tronc tronc = Object.FindObjectsOfType<Tronc>().Single();
        // With an axe, one hit fells the tree, and the trunk drops exactly 1 unit to one side of
        // it.
        Assert.Equal(1f, Mathf.Abs(tronc.transform.position.x - p.arbre.transform.position.x));
    }

    [Fact]
    public void TrunksGiveWoodToThePlayer()
    {
        Partie p = Jeu.Nouvelle();
        Tronc tronc = p.AbatArbre();
        p.Joue("fire", "fire");
        Assert.Equal(2, p.joueur.bois);
        Assert.Contains("HUD/Stats/wood \"3/10\"", p.Joue("fire"));
        // Each fire on the trunk gives one wood, and the third empties it: Assert.False uses the
        // engine's bool conversion, which is false once the trunk is destroyed.
        Assert.False(tronc);
    }

    [Fact]
    public void RabbitsPatrolAndGiveMeat()
    {
        Partie p = Jeu.Nouvelle();
        float depart = p.lapin.transform.position.x;
        p.Joue("down 0.85", "wait 0.2", "left 2.4");
        Assert.NotEqual(depart, p.lapin.transform.position.x);
        // The loop is capped at 20 fires so that a missed rabbit fails the test instead of hanging
        // it.
        for (int i = 0; i < 20 && !p.lapin.bMort; i++)
        {
            p.Joue("fire");
        }
        Assert.True(p.lapin.bMort);
        Assert.Equal(8, p.joueur.viande);
    }

    [Fact]
    public void WolvesAttackInRangeAndDie()
    {
        Partie p = Jeu.Nouvelle();
        p.Joue("down 0.85", "wait 0.2", "right 1.5", "wait 2.5");
        // After waiting within the wolf's reach, it must be in its attack state and have hurt the
        // player.
        Assert.Equal(eState.attaque, p.loup.etat);
        Assert.True(p.joueur.pv < 20);
        string sortie = p.Joue("fire", "fire", "fire");
        Assert.Contains("HUD/Pensee \"I need to arm myself…\"", sortie);
        Assert.True(p.loup.bMort);
        // Disabling the dead wolf's collider takes it out of the physics, which only gathers
        // enabled colliders.
        Assert.False(p.loup.GetComponent<CapsuleCollider2D>().enabled);
    }

    [Fact]
    public void HeartsShowHealth()
    {
        Partie p = Jeu.Nouvelle();
        string ecran = p.Joue("down 0.85", "wait 0.2", "right 1.5", "wait 3");
        Assert.Equal(18, p.joueur.pv);
        // The hearts line matches 18 health as four hearts of 4 and one of 2: 4 + 4 + 4 + 4 + 2 =
        // 18.
        Assert.Contains("hearts: coeur4 coeur4 coeur4 coeur4 coeur2", ecran);
    }

    [Fact]
    public void ThoughtsFreezeThePlayerUntilOk()
    {
        Partie p = Jeu.Nouvelle();
        string ecran = p.Joue("down 1.5", "right");
        Assert.Contains("HUD/Pensee \"If I could repair that shipwreck", ecran);
        // An open thought blocks walking until "ok" closes it.
        Assert.Equal(0f, p.joueur.transform.position.x);
        Assert.DoesNotContain("HUD/Pensee", p.Joue("ok", "right"));
        Assert.True(p.joueur.transform.position.x > 0.5f);
    }

    [Fact]
    public void QuestsOpenTheDialogueAndWinFollowers()
    {
        Partie p = Jeu.Nouvelle();
        // The dialogue is placed in pixels of the resolution set here; its y of 540 is half of the
        // 1080 height.
        Screen.SetResolution(1920, 1080, true);
        p.joueur.ModifieRessource(8, eRessource.viande);
        string ecran = p.Joue("left 1.3");
        Assert.Contains("HUD/Dialogue \"Eirik: I'm starving. Bring me meat and I'll follow you.\" at (582, 540)", ecran);
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"Take it (8 meat)\"", ecran);
        Assert.Contains("HUD/Dialogue/Bouton1/texte \"Not now\"", ecran);
        Assert.DoesNotContain("HUD/Dialogue", p.Joue("no"));
        // Walking away and back reopens the dialogue after "no" closed it.
        p.Joue("right", "wait 0.2", "left 0.6");
        p.Joue("yes", "wait 0.1");
        Assert.Equal(1, p.joueur.nbSuiveur);
        Assert.Equal(p.joueur, p.eirik.meneur);
        // Accepting spends all 8 meat, makes the player Eirik's leader and removes his quest, so
        // the offer cannot come back.
        Assert.Equal(0, p.joueur.viande);
        Assert.Null(p.eirik.GetComponentInChildren<Quete>());
    }

    [Fact]
    public void GeirBringsThePlan()
    {
        Partie p = Jeu.Nouvelle();
        p.Recrute(p.eirik);
        p.joueur.ModifieRessource(5, eRessource.bois);
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"Come with us (5 wood)\"", p.Joue("up 0.8", "wait 0.2", "right 1.5"));
        Assert.Contains("HUD/Stats/Plan \"[plan of the drakkar]\"", p.Joue("yes"));
        Assert.True(p.joueur.bShipwright);
        // The plan costs exactly the 5 wood given, leaving 0, and sets the shipwright flag.
        Assert.Equal(0, p.joueur.bois);
    }

    [Fact]
    public void MerchantsSellUntilOutOfStock()
    {
        Partie p = Jeu.Nouvelle();
        Assert.Contains("HUD/Dialogue/Bouton0/texte \"Buy it (5 brass)\"", p.Joue("right 1.2"));
        Assert.Contains("Joueur/arme: hache", p.Joue("yes"));
        Assert.Equal(5, p.joueur.argent);
        Assert.True(p.joueur.bArme);
        // The axe was the merchant's only one; on return he offers himself instead.
        Assert.Contains("HUD/Dialogue \"Einar: No more axes. I could come with you.\"", p.Joue("left", "wait 0.2", "right 0.6"));
        p.Joue("yes");
        Assert.Equal(p.joueur, p.einar.meneur);
        // Brass goes 10 - 5 for the axe - 5 for Einar = 0.
        Assert.Equal(0, p.joueur.argent);
    }

    [Fact]
    public void FollowersWalkAfterTheLeaderAndJoinItsFights()
    {
        Partie p = Jeu.Nouvelle();
        p.Recrute(p.eirik);
        p.Joue("up 1", "wait 3");
        float distance = (p.eirik.transform.position - p.joueur.transform.position).magnitude;
        Assert.InRange(distance, 0.6f, 1.7f);
        Assert.True(p.eirik.GetComponent<Rigidbody2D>().velocity.magnitude < 0.1f);
        p.Joue("fire", "ok");
        Assert.Equal(p.arbre, p.eirik.ennemi);
        p.Joue("wait 3");
        Assert.True(p.arbre.bMort);
        Assert.Equal(eState.suit, p.eirik.etat);
    }

    [Fact]
    public void AnArmedLeaderHandsTheWeaponOn()
    {
        Partie p = Jeu.Nouvelle();
        p.joueur.AddArme();
        Assert.Contains("degat Arbre 2", p.Joue("up 1", "fire"));
        p.Recrute(p.eirik);
        p.Recrute(p.herleif);
        p.joueur.AddArme();
        Assert.True(p.eirik.bArme);
        Assert.False(p.herleif.bArme);
    }

    [Fact]
    public void DeadNpcsGiveTheirGoodsAndLeaveTheGroup()
    {
        Partie p = Jeu.Nouvelle();
        p.joueur.AddArme();
        p.Joue("right 1.2", "no", "right 0.5", "fire", "fire");
        Assert.True(p.einar.bMort);
        // Killing the merchant hands over his goods: brass goes from 10 to 13.
        Assert.Equal(13, p.joueur.argent);
        p.Recrute(p.eirik);
        p.eirik.TakeDamage(4, p.loup);
        // A follower killed by 4 damage leaves the group, bringing it to 0.
        Assert.Equal(0, p.joueur.nbSuiveur);
    }

    [Fact]
    public void HungerEatsMeatThenSendsAFollowerAway()
    {
        Partie p = Jeu.Nouvelle();
        p.Recrute(p.eirik);
        p.joueur.ModifieRessource(3, eRessource.viande);
        Assert.Contains("HUD/Pensee \"I'm running low on food\"", p.Joue("wait 30.5"));
        // One hunger tick eats one meat, from 3 to 2, and warns when stock is low.
        Assert.Equal(2, p.joueur.viande);
        p.joueur.ModifieRessource(-2, eRessource.viande);
        string ecran = p.Joue("ok", "wait 30.5");
        Assert.Contains("HUD/PenseeNPC(Clone) \"_01Eirik: I'm hungry, I won't move\"", ecran);
        Assert.Contains("HUD/Stats/wood \"0/10\"", ecran);
        Assert.Equal(0, p.joueur.nbSuiveur);
        // With no meat left, the follower refuses to move, leaves the group and gets his quest
        // back, so he can be recruited again.
        Assert.NotNull(p.eirik.GetComponentInChildren<Quete>());
    }

    [Fact]
    public void TheDrakkarIsRepairedWithWood()
    {
        Partie p = Jeu.Nouvelle();
        p.Joue("down 1.5", "ok", "down 0.5", "wait 0.4");
        Assert.Contains("HUD/Pensee \"I need wood to repair this!\"", p.Joue("fire"));
        p.joueur.ModifieRessource(3, eRessource.bois);
        Assert.Contains("HUD/Stats/ship \"11%\"", p.Joue("ok", "wait 0.4", "fire"));
        // Each repair uses one wood, from 3 to 2.
        Assert.Equal(2, p.joueur.bois);
    }

    [Fact]
    public void FollowersComplainAboveThemselves()
    {
        Partie p = Jeu.Nouvelle();
        p.Recrute(p.eirik);
        p.Recrute(p.herleif);
        p.joueur.ModifieRessource(10, eRessource.viande);
        // Only one follower complains per tick, and either may be the one, hence the alternation
        // in the pattern.
        Assert.Matches("HUD/PenseeNPC\\(Clone\\) \"_0(1Eirik|2Herleif): ", p.Joue("wait 31"));
        // The complaint is gone 5 later, and no other follower complains in that time.
        Assert.DoesNotContain("PenseeNPC", p.Joue("wait 5"));
    }

    [Fact]
    public void WalkingPlaysSteps()
    {
        Partie p = Jeu.Nouvelle();
        // Walking to the right plays exactly two step sounds.
        Assert.Equal(2, Regex.Matches(p.Joue("right 1.2"), "sound Joueur/pas").Count);
    }

    [Fact]
    public void TheTimerTriggersOneFrameEveryLoop()
    {
        Partie p = Jeu.Nouvelle();
        int declenchements = 0;
        bool avant = false;
        for (int i = 0; i < 50; i++)
        {
            p.Attends(Partie.dt);
            // The timer's trigger never stays set for two steps running.
            Assert.False(avant && p.compteur.isTrigger);
            avant = p.compteur.isTrigger;
            declenchements += avant ? 1 : 0;
        }
        // Over 50 steps it fires 8 to 10 times, leaving room for the step count to fall at either
        // end of a loop.
        Assert.InRange(declenchements, 8, 10);
    }

    [Fact]
    public void GizmosDrawThePatrolsAndTheSpawn()
    {
        string sortie = Jeu.Nouvelle().Joue("gizmos");
        // One patrol line is drawn red and the other white, and the spawn is a sphere of radius
        // 0.5 at the origin.
        Assert.Contains("gizmo line (4.50, -1.50) to (7.50, -1.50) RGBA(1.0, 0.0, 0.0, 1.0)", sortie);
        Assert.Contains("gizmo line (-4.00, -1.50) to (-7.00, -1.50) RGBA(1.0, 1.0, 1.0, 1.0)", sortie);
        Assert.Contains("gizmo sphere (0.00, 0.00) radius 0.50", sortie);
    }
}
