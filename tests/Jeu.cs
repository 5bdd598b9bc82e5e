using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine holds one static scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene from typed commands and reads what it prints.
/// </summary>
public static class Jeu
{
    /// <summary>
    /// A new scene past the title and the controls, the player free to move.
    /// </summary>
    public static Partie Nouvelle()
    {
        Partie p = new Partie();
        p.Joue("title", "controls");
        return p;
    }

    /// <summary>
    /// Recruits an NPC as an accepted quest does: the quest goes and the NPC follows the player.
    /// </summary>
    public static void Recrute(this Partie p, NPC npc)
    {
        Object.Destroy(npc.GetComponentInChildren<Quete>().gameObject);
        npc.NewLeader(p.joueur);
    }

    /// <summary>
    /// Fells the tree bare-handed and stands below the trunk it drops.
    /// </summary>
    public static Tronc AbatArbre(this Partie p)
    {
        p.Joue("up 1", "fire", "ok", "wait 0.4", "fire", "ok", "wait 0.3");
        Tronc tronc = Object.FindObjectsOfType<Tronc>().Single();
        p.Joue(tronc.transform.position.x > 0f ? "right" : "left", "wait 0.2", "up 0.2");
        return tronc;
    }

    public static string Joue(this Partie p, params string[] commandes)
    {
        StringWriter sortie = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(sortie);
        try
        {
            foreach (string commande in commandes)
            {
                p.Execute(commande);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return sortie.ToString();
    }

    /// <summary>
    /// Where the screen last showed a sprite, by its path.
    /// </summary>
    public static Vector2 Place(string ecran, string chemin)
    {
        MatchCollection m = Regex.Matches(ecran, "  " + Regex.Escape(chemin) + @": \S+ at \((\S+), (\S+)\)");
        Match dernier = m[m.Count - 1];
        return new Vector2(float.Parse(dernier.Groups[1].Value, CultureInfo.InvariantCulture),
            float.Parse(dernier.Groups[2].Value, CultureInfo.InvariantCulture));
    }
}
