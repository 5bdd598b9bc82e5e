/*
 * Moves an animal around a closed loop of waypoints while its state is patrol. Each frame it aims
 * at the current waypoint and advances to the next once close enough, wrapping after the last. In
 * the editor the loop is drawn as lines.
 */
using UnityEngine;

public class Animal : Personnage
{
    [SerializeField]
    private GameObject[] posList;
    private int idPatrouille;

    protected override void Start()
    {
        base.Start();
        // Close means within 1 unit; the check compares against the squared value.
        InitDistSouhait(1f);
    }

    protected override void Update()
    {
        base.Update();
        if (bMort)
        {
            return;
        }

        if (etat == eState.patrouille)
        {
            UpdatePatrouille();
        }
    }

    private void NextStep()
    {
        // Wraps to 0 after the last point; with 3 points the index runs 0, 1, 2, 0.
        idPatrouille = (idPatrouille+1 >= posList.Length)? 0 : idPatrouille + 1;
    }

    private void UpdatePatrouille()
    {
        anim.SetBool("Move", true);
        UpdateDistCible(posList[idPatrouille].transform.position);
        // suiveurToCible only refreshes every 0.1 s inside UpdateDistCible, so the heading can
        // trail the animal's real position between refreshes.
        direction = suiveurToCible.normalized;
        if (procheCible)
        {
            NextStep();
        }
        UpdateMvt();
    }
    protected virtual void OnDrawGizmos()
    {
        if(posList == null || posList.Length == 0)
        {
            return;
        }

        // The first line joins the animal to point 0, and the last line closes the loop back to
        // point 0.
        Gizmos.DrawLine(transform.position, posList[0].transform.position);
        for (int i = 1; i < posList.Length; i++)
        {
            Gizmos.DrawLine(posList[i-1].transform.position, posList[i].transform.position);
        }
        Gizmos.DrawLine(posList[posList.Length-1].transform.position, posList[0].transform.position);
    }
}
