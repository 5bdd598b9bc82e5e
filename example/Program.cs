using System;

/// <summary>
/// Starts the game: one scene, played from commands typed on standard input until quit or the end of
/// the input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Partie partie = new Partie();
        Console.WriteLine(Partie.listeCommandes);
        Console.Write(partie.Ecran());
        string ligne;
        while ((ligne = Console.ReadLine()) != null && partie.Execute(ligne))
        {
        }
    }
}
