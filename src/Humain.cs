/*
 * A human character that moves in four facings, can carry a weapon and keeps its head sprite
 * placed for the current facing each frame. On death it drops its collider and hides the head.
 */
using UnityEngine;

public class Humain : Personnage
{
    public int argent;
    [SerializeField]
    private SpriteRenderer tete;
    protected override void Start()
    {
        base.Start();
        // Four-facing mode lets SetOrientationFromDirection drive the side and back animator
        // flags.
        ways4 = true;
        if (bArme)
        {
            AddArme();
        }
    }

    protected override void Update()
    {
        base.Update();
        switch (orientation)
        {
            case eDirection.bas:
                // Only z differs between facing down and up, which puts the head on the other
                // depth side of the body.
                tete.transform.localPosition = new Vector3(0f, 0.22f, -0.01f);
                break;
            case eDirection.haut:
                tete.transform.localPosition = new Vector3(0f, 0.22f, 0.01f);
                break;
            case eDirection.gauche:
            case eDirection.droite:
                tete.transform.localPosition = new Vector3(0.1f, 0.22f, -0.01f);
                break;
            default:
                break;
        }
    }

    public virtual void AddArme()
    {
        bArme = true;
        arme.gameObject.SetActive(true);
        // Armed damage is 2, against the base 1.
        degat = 2;
    }
    protected override void Mort(Personnage responsable)
    {
        base.Mort(responsable);
        // With the collider off, later attack overlaps no longer find the body.
        GetComponent<CircleCollider2D>().enabled = false;
        tete.gameObject.SetActive(false);
    }
}
