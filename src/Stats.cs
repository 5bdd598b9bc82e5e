/*
 * HUD panel that shows meat, coin and wood counts, the ship's repair percent and a plan icon. Life
 * is shown as five hearts of four quarters each.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour
{
    [SerializeField]
    private Text nbViande;
    [SerializeField]
    private Text nbPiece;
    [SerializeField]
    private Text nbBois;
    [SerializeField]
    private Text nbPV;
    [SerializeField]
    private Coeur[] listeCoeur;
    [SerializeField]
    private GameObject plan;
    /// <summary>
    /// Life points per heart.
    /// </summary>
    private int valCoeur = 4;

    void Start()
    {
        // The plan icon stays hidden until AddPlan.
        plan.SetActive(false);
    }

    void Update()
    {
        
    }

    public void AddPlan()
    {
        plan.SetActive(true);
    }

    public void UpdateDrakkar(int pv)
    {
        nbPV.text = pv + "%";
    }
    public void UpdateVie(int vie)
    {
        // With vie 10 this gives 2 full hearts, a third heart at 2 quarters and the last two
        // empty.
        int nbCoeur = vie / valCoeur;
        for (int i = 0; i < nbCoeur; i++)
        {
            listeCoeur[i].SetVie(valCoeur);
        }
        // Five hearts exist; at 20 life all are full and nothing more is set. Life above 20 would
        // index past the hearts in the loop above.
        if(nbCoeur < 5)
        {
            listeCoeur[nbCoeur].SetVie(vie - (nbCoeur * valCoeur));
            for (int i = nbCoeur+1; i < 5; i++)
            {
                listeCoeur[i].SetVie(0);
            }
        }
    }


    public void UpdateStats(int _nbViande, int _nbPiece, int _nbBois, int _nbBoisMax)
    {
        // Prepending string.Empty turns the int into text.
        nbViande.text = string.Empty + _nbViande;
        nbPiece.text = string.Empty + _nbPiece;
        nbBois.text = string.Empty + _nbBois + "/" + _nbBoisMax;
    }
}
