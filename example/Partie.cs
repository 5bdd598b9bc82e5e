// Does Unity's part for the game: builds its one scene in code with the real classes of src/, fills
// their serialized fields as the Unity editor would, and plays it frame by frame from typed commands,
// printing what a player would see. The art is placeholder: a sprite is a name, a panel a short text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Owns one game's scene. The constructor resets the shared static Engine state that Execute,
/// Attends and Ecran read, so it has to run first, and building a second Partie wipes the first
/// one's scene.
/// </summary>
public class Partie
{
    /// <summary>
    /// Length in seconds of every simulated frame. Attends turns a duration into a count of frames
    /// this long, so 0.5 s gives 25 frames.
    /// </summary>
    public const float dt = 0.02f;

    /// <summary>
    /// Printed once at start-up by Program, and again whenever Execute gets a word it does not know
    /// or a malformed line.
    /// </summary>
    public const string listeCommandes = "commands: title, controls, left|right|up|down [seconds], fire, cancel, "
        + "wait <seconds>, yes, no, ok, resume, quit, gizmos";

    /// <summary>
    /// Handles on the scene's main objects, each set once while the constructor builds the scene.
    /// </summary>
    public readonly Joueur joueur;
    public readonly Interface hud;
    public readonly Arbre arbre;
    public readonly Lapin lapin;
    public readonly loup loup;
    public readonly Drakkar drakkar;
    public readonly NPC eirik;
    public readonly NPC herleif;
    public readonly NPC geir;
    public readonly NPC einar;
    public readonly CompteurTps compteur;
    public readonly Camera camera;

    /// <summary>
    /// Maps a command word to the GameObject that has to be active in the hierarchy for the click
    /// to count, and to the handler the click calls.
    /// </summary>
    private readonly Dictionary<string, (GameObject bouton, Action clic)> boutons;

    public Partie()
    {
        // Clearing first leaves only this game's objects, input and clock in the engine. The fixed
        // seed gives every run the same random draws.
        Engine.Clear();
        UnityEngine.Random.InitState(1);

        GameObject goJoueur = Cree("Joueur", 0f, 0f);
        goJoueur.tag = "Player";
        joueur = AddHumain<Joueur>(goJoueur, eCamp.joueur, 20, "viking", false);
        joueur.argent = 10;

        GameObject goCamera = Cree("Camera", 0f, 0f);
        goCamera.tag = "MainCamera";
        goCamera.transform.position = new Vector3(0f, 0f, -10f);
        camera = Ajoute<Camera>(goCamera, "orthographicSize", 5f, "aspect", 16f / 9f);
        Ajoute<CameraScript>(goCamera, "joueur", joueur);

        GameObject goHud = Cree("HUD", 0f, 0f);
        // Of the HUD panels, the title starts visible and the controls panel starts hidden, so the
        // "title" command is the first button that can be clicked.
        GameObject title = Panneau(goHud, "Title", 640f, 360f, "[title screen]", true);
        GameObject controles = Panneau(goHud, "Controles", 640f, 360f, "Arrows walk, Fire strikes, Cancel opens the quit menu", false);
        // The text is null, so this panel gets no Text of its own; only its children's labels
        // appear in Ecran.
        GameObject goStats = Panneau(goHud, "Stats", 0f, 0f, null, false);
        Text texteDrakkar = Texte(goStats, "ship", 1200f, 690f, "10%");
        Coeur[] coeurs = new Coeur[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject goCoeur = Cree("Coeur" + (i + 1), 40f + 40f * i, 650f, goStats);
            // Each heart's Image starts on the full sprite, and the four sprites are handed to
            // Coeur so it can swap them; Ecran prints the current sprite name of each heart.
            coeurs[i] = Ajoute<Coeur>(goCoeur, "image", Ajoute<Image>(goCoeur, "sprite", Dessin("coeur4")), "sprite4", Dessin("coeur4"),
                "sprite3", Dessin("coeur3"), "sprite2", Dessin("coeur2"), "sprite1", Dessin("coeur1"));
        }
        // The ship label made above is passed as the nbPV field, so the "10%" text is the one
        // Stats writes to.
        Stats stats = Ajoute<Stats>(goStats, "nbViande", Texte(goStats, "meat", 60f, 690f, "0"), "nbPiece", Texte(goStats, "brass", 160f, 690f, "0"),
            "nbBois", Texte(goStats, "wood", 260f, 690f, "0"), "nbPV", texteDrakkar, "listeCoeur", coeurs,
            "plan", Panneau(goStats, "Plan", 1100f, 600f, "[plan of the drakkar]", true));
        // An empty string, unlike null, still gives the panel a Text component, which the next
        // lines fetch with GetComponent for Pensee.
        GameObject goPensee = Panneau(goHud, "Pensee", 640f, 120f, "", false);
        // The OK button is active itself, but its parent panel starts inactive, so "ok" answers
        // "no ok button" until the thought panel is shown.
        GameObject boutonOk = Panneau(goPensee, "OK", 0f, -40f, "OK", true);
        Pensee pensee = Ajoute<Pensee>(goPensee, "texte", goPensee.GetComponent<Text>());
        GameObject goDialogue = Panneau(goHud, "Dialogue", 640f, 360f, "", false);
        // The two answer buttons carry no text of their own; their labels are the child Texts made
        // on the next line, which Dialogue fills in.
        GameObject oui = Panneau(goDialogue, "Bouton0", -120f, -40f, null, true);
        GameObject non = Panneau(goDialogue, "Bouton1", 120f, -40f, null, true);
        Dialogue dialogue = Ajoute<Dialogue>(goDialogue, "texte", goDialogue.GetComponent<Text>(), "bouton0", Texte(oui, "texte", 0f, 0f, ""),
            "bouton1", Texte(non, "texte", 0f, 0f, ""));
        GameObject fin = Panneau(goHud, "Fin", 640f, 360f, "The drakkar sails away to conquer the lands. The end.", false);
        GameObject quit = Panneau(goHud, "Quit", 640f, 360f, "Quit the game?", false);
        GameObject reprise = Panneau(quit, "Resume", -80f, -40f, "Resume", true);
        GameObject sortie = Panneau(quit, "Quit", 80f, -40f, "Quit", true);
        // The thought bubble for NPCs is marked as a prefab, so it stays out of the scene and out
        // of Ecran until Interface copies it.
        GameObject prefabPensee = Cree("PenseeNPC", 0f, 0f);
        Ajoute<PenseeNPC>(prefabPensee, "texte", Ajoute<Text>(prefabPensee));
        Engine.MarkPrefab(prefabPensee);
        hud = Ajoute<Interface>(goHud, "dialogue", dialogue, "stats", stats, "pensee", pensee, "title", title, "controles", controles,
            "fin", fin, "quit", quit, "joueur", joueur, "prefabPenseeNPC", prefabPensee);

        // Same pattern for the trunk the tree drops: built, then marked, so that only copies of it
        // take part in the game.
        GameObject prefabTronc = Cree("Tronc", 0f, 0f);
        AjouteSprite(prefabTronc, "tronc");
        Ajoute<CircleCollider2D>(prefabTronc, "radius", 0.3f);
        Ajoute<Tronc>(prefabTronc, "camp", eCamp.nature, "pv", 6, "anim", Ajoute<Animator>(prefabTronc));
        Engine.MarkPrefab(prefabTronc);
        GameObject goArbre = Cree("Arbre", 0f, 2.5f);
        AjouteSprite(goArbre, "arbre");
        Ajoute<CircleCollider2D>(goArbre, "radius", 0.4f);
        arbre = Ajoute<Arbre>(goArbre, "camp", eCamp.nature, "pv", 2, "anim", Ajoute<Animator>(goArbre), "troncPrefab", prefabTronc);

        // The rabbit starts at x -5.5 on row y -1.5 and patrols between x -4 and x -7. The wolf
        // does the same from 5.5 between 4.5 and 7.5.
        lapin = AddAnimal<Lapin>("Lapin", eCamp.proie, 1, -5.5f, -1.5f, -4f, -7f);
        Ajoute<CircleCollider2D>(lapin.gameObject, "radius", 0.2f);
        loup = AddAnimal<loup>("Loup", eCamp.predateur, 3, 5.5f, -1.5f, 4.5f, 7.5f);
        Ajoute<CapsuleCollider2D>(loup.gameObject, "size", new Vector2(0.6f, 0.4f));
        // A second, trigger-only circle of radius 2 around the wolf, added next to its solid
        // capsule body.
        Ajoute<CircleCollider2D>(loup.gameObject, "radius", 2f, "isTrigger", true);

        // The GameObject name drops the first three characters of the enum name, so _01Eirik
        // becomes "Eirik".
        eirik = AddNPC(eViking._01Eirik, -3.5f, 0f, false, 0);
        // The trailing name, value pairs go straight to the quest component. The texts are set
        // after them, so a pair with the same name would be overwritten.
        AddQuete<Quete>(eirik, "I'm starving. Bring me meat and I'll follow you.", "Take it", "viande", 8);
        herleif = AddNPC(eViking._02Herleif, -3.5f, 2.6f, false, 0);
        AddQuete<Quete>(herleif, "A wolf eats my goats. Kill it and I'll follow you.", "It's dead", "listeATuer", new Personnage[] { loup });
        geir = AddNPC(eViking._10Geir, 3.5f, 2.6f, false, 0);
        AddQuete<Quete>(geir, "I build ships. Bring me wood and a man and I'll help you.", "Come with us", "bois", 5, "nbSuiveur", 1);
        // Einar is the only NPC created armed, and he holds 3 coins.
        einar = AddNPC(eViking._05Einar, 3.5f, 0f, true, 3);
        // AddQuete accepts Marchand because of its Quete constraint, so a merchant gets the same
        // child object, trigger area and default answers as a quest.
        AddQuete<Marchand>(einar, "An axe for you?", "Buy it", "argent", 5, "ressource", eRessource.arme, "nbStock", 1,
            "textStockOut", "No more axes. I could come with you.", "reponseOkStockOut", "Join me", "reponseNonStockOut", "Not now");

        GameObject goDrakkar = Cree("Drakkar", 0f, -3.5f);
        AjouteSprite(goDrakkar, "drakkar");
        Ajoute<CircleCollider2D>(goDrakkar, "radius", 0.8f);
        // The ship has a solid circle of radius 0.8 and a wider trigger of radius 1.2.
        Ajoute<CircleCollider2D>(goDrakkar, "radius", 1.2f, "isTrigger", true);
        drakkar = Ajoute<Drakkar>(goDrakkar, "camp", eCamp.nature, "pv", 10, "anim", Ajoute<Animator>(goDrakkar), "statHud", stats, "joueur", joueur);

        // This hunger quest is a prefab, not made through AddQuete, so all of its texts are set
        // here explicitly.
        GameObject prefabFaim = Cree("QueteFaim", 0f, 0f);
        Ajoute<CircleCollider2D>(prefabFaim, "radius", 1f, "isTrigger", true);
        Ajoute<Quete>(prefabFaim, "text", "I'm hungry, I won't move without meat.", "reponseOk", "Eat this", "reponseNon", "Not now",
            "reponseLock", "I have no meat", "viande", 5);
        Engine.MarkPrefab(prefabFaim);

        GameObject goSpawn = Cree("Spawn", 0f, 0f);
        // These private Joueur fields point at objects made after the player, so they are filled
        // now. This has to happen before the Step at the end of the constructor, where Start runs.
        Engine.SetField(joueur, "spawn", Ajoute<Spawn>(goSpawn));
        Engine.SetField(joueur, "hud", hud);
        Engine.SetField(joueur, "queteFaimPrefab", prefabFaim);
        Engine.SetField(joueur, "sonMange", AddSon(goJoueur, "mange"));
        GameObject pas = Cree("pas", 0f, 0f, goJoueur);
        Ajoute<AudioSource>(pas, "playOnAwake", true);
        Engine.SetField(joueur, "sonPas", Ajoute<sonCadence>(pas));
        // The counter sits on its own root object with no serialized fields filled.
        compteur = Ajoute<CompteurTps>(Cree("Compteur", 0f, 0f));

        // Built only after hud and joueur exist, because the dictionary binds their methods as the
        // click handlers.
        boutons = new Dictionary<string, (GameObject, Action)>
        {
            { "title", (title, hud.CloseTitle) },
            { "controls", (controles, hud.CloseControles) },
            { "yes", (oui, joueur.ChoixOui) },
            { "no", (non, joueur.ChoixNon) },
            { "ok", (boutonOk, joueur.CachePensee) },
            { "resume", (reprise, hud.Resume) },
            { "quit", (sortie, hud.Quit) }
        };
        // One frame runs every behaviour's Start and one Update, so the first screen Program
        // prints already shows the game at 0.02 s.
        Engine.Step(dt);
    }

    /// <summary>
    /// The position is set after parenting, so x and y are relative to the parent; a null parent
    /// leaves the object at the root.
    /// </summary>
    private static GameObject Cree(string nom, float x, float y, GameObject parent = null)
    {
        GameObject go = new GameObject(nom);
        if (parent)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Adds a component and fills its serialized fields, given as name, value pairs.
    /// </summary>
    private static T Ajoute<T>(GameObject go, params object[] champs) where T : Component
    {
        // The pairs are read two at a time. An odd count throws IndexOutOfRangeException on the
        // missing value, and an unknown field name throws ArgumentException from SetField.
        T c = go.AddComponent<T>();
        for (int i = 0; i < champs.Length; i += 2)
        {
            Engine.SetField(c, (string)champs[i], champs[i + 1]);
        }
        return c;
    }

    private static Sprite Dessin(string nom)
    {
        // A sprite here is only a named object, and that name is what Ecran prints.
        return new Sprite { name = nom };
    }

    private static SpriteRenderer AjouteSprite(GameObject go, string nom)
    {
        return Ajoute<SpriteRenderer>(go, "sprite", Dessin(nom));
    }

    private static Text Texte(GameObject parent, string nom, float x, float y, string texte)
    {
        return Ajoute<Text>(Cree(nom, x, y, parent), "text", texte);
    }

    /// <summary>
    /// A UI panel or button: a GameObject holding its text, when it has one.
    /// </summary>
    private static GameObject Panneau(GameObject parent, string nom, float x, float y, string texte, bool actif)
    {
        // The Text is added before SetActive, so even a panel that starts hidden already carries
        // its text for later display.
        GameObject go = Cree(nom, x, y, parent);
        if (texte != null)
        {
            Ajoute<Text>(go, "text", texte);
        }
        go.SetActive(actif);
        return go;
    }

    private static PlayRandomSon AddSon(GameObject parent, string nom)
    {
        GameObject go = Cree(nom, 0f, 0f, parent);
        // Each sound gets its own child object whose AudioSource does not play on awake, wrapped
        // in a PlayRandomSon.
        return Ajoute<PlayRandomSon>(go, "son", Ajoute<AudioSource>(go, "playOnAwake", false));
    }

    /// <summary>
    /// Shared by humans and animals. The body's rotation is frozen, and the three sounds become
    /// children named blessure, poing and bois.
    /// </summary>
    private static T AddPersonnage<T>(GameObject go, eCamp camp, int pv, string sprite) where T : Personnage
    {
        AjouteSprite(go, sprite);
        return Ajoute<T>(go, "camp", camp, "pv", pv, "anim", Ajoute<Animator>(go),
            "body", Ajoute<Rigidbody2D>(go, "constraints", RigidbodyConstraints2D.FreezeRotation),
            "sonBlessure", AddSon(go, "blessure"), "sonPoing", AddSon(go, "poing"), "sonBois", AddSon(go, "bois"));
    }

    private static T AddHumain<T>(GameObject go, eCamp camp, int pv, string sprite, bool arme) where T : Humain
    {
        // Humans get their collider before the common parts; the axe is a hidden child 0.2 to the
        // right and the head a child 0.22 above.
        Ajoute<CircleCollider2D>(go, "radius", 0.3f);
        T humain = AddPersonnage<T>(go, camp, pv, sprite);
        GameObject hache = Cree("arme", 0.2f, 0f, go);
        hache.SetActive(false);
        Engine.SetField(humain, "arme", AjouteSprite(hache, "hache"));
        Engine.SetField(humain, "tete", AjouteSprite(Cree("tete", 0f, 0.22f, go), "tete"));
        // bArme is set last, after the arme and tete fields are filled.
        humain.bArme = arme;
        return humain;
    }

    /// <summary>
    /// The animal patrols between two waypoints on its own row.
    /// </summary>
    private static T AddAnimal<T>(string nom, eCamp camp, int pv, float x, float y, float x1, float x2) where T : Animal
    {
        // The two waypoints are root objects on the animal's row, not its children, so they stay
        // put while the animal moves.
        GameObject go = Cree(nom, x, y);
        T animal = AddPersonnage<T>(go, camp, pv, nom.ToLowerInvariant());
        animal.etat = eState.patrouille;
        Engine.SetField(animal, "posList", new[] { Cree(nom + " patrouille 1", x1, y), Cree(nom + " patrouille 2", x2, y) });
        return animal;
    }

    private static NPC AddNPC(eViking nom, float x, float y, bool arme, int argent)
    {
        // Every NPC is neutral with 4 hit points.
        NPC npc = AddHumain<NPC>(Cree(nom.ToString().Substring(3), x, y), eCamp.neutre, 4, "viking", arme);
        npc.nom = nom;
        npc.argent = argent;
        // FreezeAll replaces the FreezeRotation set in AddPersonnage, so physics never moves an
        // NPC's body.
        npc.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        // Each NPC gets a child "debug" sprite 0.5 above it, handed to its debug field.
        Engine.SetField(npc, "debug", AjouteSprite(Cree("debug", 0f, 0.5f, npc.gameObject), "debug"));
        return npc;
    }

    /// <summary>
    /// The quest sits on a child of the NPC, with the trigger circle of its area.
    /// </summary>
    private static T AddQuete<T>(NPC npc, string texte, string reponseOk, params object[] champs) where T : Quete
    {
        // The quest lives on a child of the NPC with a trigger circle of radius 1. Its four texts
        // are written after the given pairs, and every quest made here shares the same refusal and
        // lock answers.
        GameObject go = Cree("Quete", 0f, 0f, npc.gameObject);
        Ajoute<CircleCollider2D>(go, "radius", 1f, "isTrigger", true);
        T quete = Ajoute<T>(go, champs);
        Engine.SetField(quete, "text", texte);
        Engine.SetField(quete, "reponseOk", reponseOk);
        Engine.SetField(quete, "reponseNon", "Not now");
        Engine.SetField(quete, "reponseLock", "I'll come back");
        return quete;
    }

    /// <summary>
    /// Plays one typed command and prints the screen; false once the game has quit.
    /// </summary>
    public bool Execute(string ligne)
    {
        // Splitting drops repeated spaces, and a blank line changes nothing and keeps the game
        // going.
        string[] mots = ligne.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (mots.Length == 0)
        {
            return true;
        }
        // With no second word the duration is 0.5 s. More than two words, or a second word that is
        // not a float, turns the command into "?", which prints the command list. For example,
        // "left 2" walks 100 frames, while "left two" prints the list.
        float duree = 0.5f;
        if (mots.Length > 2 || (mots.Length == 2 && !float.TryParse(mots[1], NumberStyles.Float, CultureInfo.InvariantCulture, out duree)))
        {
            mots[0] = "?";
        }
        switch (mots[0])
        {
            case "left":
                Marche("Horizontal", -1f, duree);
                break;
            case "right":
                Marche("Horizontal", 1f, duree);
                break;
            case "up":
                Marche("Vertical", 1f, duree);
                break;
            case "down":
                Marche("Vertical", -1f, duree);
                break;
            case "fire":
                // The button counts as down for one frame only, since Step clears pressed buttons
                // after Update. The half second that follows lets the strike play out, whatever
                // number was typed.
                Engine.PressButton("Fire");
                Attends(0.5f);
                break;
            case "cancel":
                Engine.PressButton("Cancel");
                Attends(dt);
                break;
            case "wait":
                Attends(duree);
                break;
            case "gizmos":
                // No frame passes here; the screen is still printed afterwards.
                Engine.DrawGizmos();
                break;
            default:
                // An unknown word prints the list and returns without printing the screen.
                if (!boutons.TryGetValue(mots[0], out (GameObject bouton, Action clic) b))
                {
                    Console.WriteLine(listeCommandes);
                    return true;
                }
                // A button counts only while it and all its parents are active, so a hidden
                // dialogue refuses "yes".
                if (!b.bouton.activeInHierarchy)
                {
                    Console.WriteLine("no " + mots[0] + " button on the screen");
                    return true;
                }
                // One frame after the click lets the objects the handler shows or hides run Start
                // and Update before the screen is printed.
                b.clic();
                Attends(dt);
                break;
        }
        Console.Write(Ecran());
        // False once Application.Quit has run, which ends Program's read loop.
        return !Engine.quitRequested;
    }

    private void Marche(string axe, float valeur, float duree)
    {
        // The axis is put back to 0 even when quit stops the walk early, so the next command
        // starts from rest.
        Engine.SetAxis(axe, valeur);
        Attends(duree);
        Engine.SetAxis(axe, 0f);
    }

    public void Attends(float duree)
    {
        // The number of frames is duree / dt rounded, so 1 s gives 50 frames and a negative
        // duration gives none. The loop also stops at the first frame after a quit request.
        for (int i = 0; i < Math.Round(duree / dt) && !Engine.quitRequested; i++)
        {
            Engine.Step(dt);
        }
    }

    /// <summary>
    /// What a player would see: the shown UI texts, the hearts, and the shown sprites of the world.
    /// </summary>
    public string Ecran()
    {
        StringBuilder s = new StringBuilder();
        // The cast to Vector2 drops the camera's z of -10; time and position are printed with two
        // decimals.
        s.AppendLine(FormattableString.Invariant($"-- {Time.time:F2} s, camera at {(Vector2)camera.transform.position} --"));
        foreach (Text t in Object.FindObjectsOfType<Text>())
        {
            Vector3 p = t.transform.position;
            // UI texts are printed with their full path and whole-number positions, as in
            // "HUD/Stats/meat".
            s.AppendLine(FormattableString.Invariant($"  {Chemin(t.transform)} \"{t.text}\" at ({p.x:F0}, {p.y:F0})"));
        }
        Coeur[] coeurs = Object.FindObjectsOfType<Coeur>();
        if (coeurs.Length > 0)
        {
            Image[] images = coeurs.Select(c => c.GetComponent<Image>()).ToArray();
            // A heart whose Image is disabled prints "hidden"; the others print their current
            // sprite name.
            s.AppendLine("  hearts: " + string.Join(" ", images.Select(i => i.enabled ? i.sprite.name : "hidden")));
        }
        foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>())
        {
            Animator anim = r.GetComponent<Animator>();
            // Only a sprite on an object that also has an Animator shows bracketed flags.
            string flags = anim ? string.Join(", ", anim.flags) : "";
            // The colour is printed only when it differs from plain white.
            string couleur = r.color.Equals(Color.white) ? "" : " " + r.color;
            bool miroir = false;
            // Each negative x scale from the sprite up to the root flips the result. A flipped
            // child of a flipped parent, with -1 times -1, prints as not mirrored.
            for (Transform t = r.transform; !(t is null); t = t.parent)
            {
                miroir ^= t.localScale.x < 0f;
            }
            // The raw z Euler angle is printed whenever it is not 0.
            float angle = r.transform.rotation.eulerAngles.z;
            s.AppendLine($"  {Chemin(r.transform)}: {r.sprite.name} at {(Vector2)r.transform.position}{(miroir ? " mirrored" : "")}"
                + (angle != 0f ? " rotated " + angle : "") + couleur + (flags != "" ? " [" + flags + "]" : ""));
        }
        return s.ToString();
    }

    private static string Chemin(Transform t)
    {
        // Recurses up to the root and joins the names with "/", root first.
        return t.parent is null ? t.name : Chemin(t.parent) + "/" + t.name;
    }
}
