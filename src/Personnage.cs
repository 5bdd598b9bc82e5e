/*
 * Base for characters that move and fight. Movement works from a direction vector: UpdateMvt
 * accelerates the body toward it up to a top speed and sets facing and depth, or brakes when the
 * direction is near zero. Distance to a target is sampled every 0.1 s into suiveurToCible and
 * procheCible, which the patrol and combat AI both read. In combat the character closes in, then
 * swings in its facing direction, damaging objects of another camp inside a small circle, with a
 * cooldown between swings.
 */
using UnityEngine;

public class Personnage : ObjetTuable
{
    [SerializeField]
    protected PlayRandomSon sonBlessure;
    [SerializeField]
    protected PlayRandomSon sonPoing;
    [SerializeField]
    protected PlayRandomSon sonBois;
    [SerializeField]
    protected Rigidbody2D body;
    public eState etat;
    public bool bArme;
    protected Vector2 direction;
    protected eDirection orientation;
    protected bool bMouvement;
    public Personnage meneur;
    public ObjetTuable ennemi;
    [SerializeField]
    protected SpriteRenderer arme;
    protected bool ways4;
    public bool procheCible = false;
    /// <summary>
    /// Set through InitDistSouhait; the squared form avoids a square root in each check.
    /// </summary>
    private float distSouhait;
    private float distSouhaitSqr;
    /// <summary>
    /// Serves both as the distance sampling period and as the squared direction length that counts
    /// as moving.
    /// </summary>
    private const float cdCheckProche = 0.1f;
    private float cdCheckProcheReste;
    protected Vector2 suiveurToCible;
    /// <summary>
    /// Counts down only in UpdateCombatAI; a swing fires once it is at or below zero.
    /// </summary>
    protected float cdAttaque;

    protected float vitesse = 2f;
    protected float acceleration = 12f;
    protected float deceleration = 20f;
    protected int degat = 1;
    protected float attaqueCDBase = 0.4f;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected void UpdateMvt()
    {
        // A normalised direction has squared length 1, so only near-zero directions brake.
        if (direction.sqrMagnitude > cdCheckProche)
        {

            bMouvement = true;
            Vector2 velocity = body.velocity;
            // With acceleration 12 and top speed 2, a body starting from rest at 60 fps gains 0.2
            // per frame and reaches top speed in about 10 frames.
            velocity += direction * Time.deltaTime * acceleration;
            velocity = Vector2.ClampMagnitude(velocity, vitesse);
            body.velocity = velocity;
            SetOrientationFromDirection();
            // z is set to y/10, so depth follows screen height: y = 3 gives z = 0.3.
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y/10);
        }
        else
        {
            bMouvement = false;
            // Exponential slowdown; at 50 fps the factor is 1 − 20 × 0.02 = 0.6 per frame. At
            // frame times of 0.05 s or more the factor stays at zero: a full stop.
            body.velocity *= Mathf.Max(0f, 1f - (deceleration * Time.deltaTime));
        }
    }

    protected void SetOrientationFromDirection()
    {
        // Horizontal wins only on a strict majority; an exact diagonal counts as vertical.
        if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
        {
            if (ways4)
            {
                anim.SetBool("side", true);
            }
            if (direction.x < 0)
            {
                // Facing left mirrors the whole object through a negative x scale.
                transform.localScale = new Vector3(-1f, 1f, 1f);
                orientation = eDirection.gauche;
            }
            else
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                orientation = eDirection.droite;
            }
        }
        else
        {
            if (ways4)
            {
                anim.SetBool("side", false);
            }
            if (direction.y > 0)
            {
                if (ways4)
                {
                    anim.SetBool("dos", true);
                }
                orientation = eDirection.haut;
            }
            else
            {
                if (ways4)
                {
                    anim.SetBool("dos", false);
                }
                orientation = eDirection.bas;
            }
        }
    }

    protected void InitDistSouhait(float dist)
    {
        distSouhait = dist;
        distSouhaitSqr = distSouhait * distSouhait;
    }

    protected void UpdateDistCible(ObjetTuable cible)
    {
        // With no target, the previous distance values stay in place.
        if(cible)
        {
            UpdateDistCible(cible.transform.position);
        }
    }

    protected void UpdateDistCible(Vector3 posCible)
    { 
        // The countdown runs on every call, but distance and closeness refresh only when it
        // expires; between refreshes the last values stand.
        cdCheckProcheReste -= Time.deltaTime;
        if (cdCheckProcheReste <= 0)
        {
            cdCheckProcheReste = cdCheckProche;
            suiveurToCible = posCible - transform.position;
            procheCible = suiveurToCible.sqrMagnitude <= distSouhaitSqr;
        }
    }

    protected void UpdateCombatAI()
    {
        // Unity's null check also catches destroyed enemies.
        if(!ennemi || ennemi.bMort)
        {
            FinCombat();
            return;
        }
        UpdateDistCible(ennemi);
        direction = suiveurToCible.normalized;
        // In range the character stops moving and only turns and attacks; out of range it moves
        // toward the enemy.
        if (procheCible)
        {
            SetOrientationFromDirection();
            UpdateAttaqueAI();
        }
        else
        {
            UpdateMvt();
        }
        // The cooldown keeps falling whether or not a swing happened; positionCoup resets it after
        // each swing.
        cdAttaque -= Time.deltaTime;
    }
    protected virtual void FinCombat()
    {
        ennemi = null;
    }
    private void UpdateAttaqueAI()
    {
        if(cdAttaque <= 0)
        {
            Attack();
        }
    }
    protected void Attack()
    {
        anim.SetTrigger("Attaque");
        // Each facing places the hit circle at its own offset; with no facing matched, no swing
        // happens and the cooldown is not reset.
        switch (orientation)
        {
            case eDirection.bas:
                positionCoup(-0.16f, -0.3f);
                break;
            case eDirection.haut:
                positionCoup(0.16f, 0.5f);
                break;
            case eDirection.gauche:
                positionCoup(-0.46f, 0.14f);
                break;
            case eDirection.droite:
                positionCoup(0.46f, 0.14f);
                break;
            default:
                break;
        }
    }

    protected virtual void AttaqueObjet(ObjetTuable objetTuable)
    {
        PlaySonCoup(objetTuable);
        // The sound plays for every collider passed in, but damage is dealt only to a non-null
        // object of another camp.
        if (objetTuable && objetTuable.camp != camp)
        {
            objetTuable.TakeDamage(degat, this);
        }
    }

    protected virtual void PlaySonCoup(ObjetTuable objetTuable)
    {
        Tronc t = objetTuable as Tronc;
        Arbre a = objetTuable as Arbre;
        Personnage p = objetTuable as Personnage;
        // Armed hits sound like wood on trees and trunks and like wounds on characters, and make
        // no sound on anything else. Unarmed hits always use the punch sound.
        if (bArme)
        {
            if(t || a)
            {
                sonBois.PlaySonRandom();
            }
            else if(p)
            {
                sonBlessure.PlaySonRandom();
            }
        }
        else
        {
            sonPoing.PlaySonRandom();
        }
    }

    private void positionCoup(float x, float y)
    {
        // A circle of radius 0.26 around the offset; facing right, it is centred 0.46 right of and
        // 0.14 above the character.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position + new Vector3(x, y), 0.26f);
        foreach (Collider2D col in colliders)
        {
            // Skips the character's own collider and trigger colliders.
            if (col.gameObject != gameObject && !col.isTrigger)
            {
                AttaqueObjet(col.GetComponent<ObjetTuable>());
            }
        }
        // The cooldown restarts after each swing, even when nothing was hit.
        InitCDAttaque();
    }

    protected virtual void InitCDAttaque()
    {
        cdAttaque = attaqueCDBase;
    }

    protected override void Mort(Personnage responsable)
    {
        base.Mort(responsable);
        // Stops any remaining slide at death.
        body.velocity = Vector2.zero;
    }
}
