/*
 * When a tree dies it spawns a fallen trunk one unit to its left or right, rotated to lie toward
 * that side, then runs the base death.
 */
using UnityEngine;

public class Arbre : ObjetTuable
{
    [SerializeField]
    private GameObject troncPrefab;
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }
    protected override void Mort(Personnage responsable)
    {
        // The integer Range(0,2) yields 0 or 1, so each side has even odds.
        bool bGauche = Random.Range(0,2)==0;
        Instantiate(troncPrefab, transform.position + new Vector3(bGauche ? -1 : 1, 0), Quaternion.Euler(0, 0, bGauche ? 90: -90));
        base.Mort(responsable);
    }
}
