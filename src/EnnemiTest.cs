/*
 * Holds references to the player and an NPC, with no behaviour of its own.
 */
using UnityEngine;

public class EnnemiTest : MonoBehaviour
{
    public Joueur joueur;
    public NPC target;
    
    void Start()
    {
        
    }

    void Update()
    {

    }
}
