/*
 * Base for anything that can be hit and killed, with a camp, armour and points. TakeDamage
 * subtracts armour, lowers points and calls Mort once points reach zero. Subclasses override Mort
 * and TakeDamage for their own reactions.
 */
using UnityEngine;

public class ObjetTuable : MonoBehaviour
{
    [SerializeField]
    protected Animator anim;
    public eCamp camp;
    [SerializeField]
    protected int armure;
    public bool bMort;
    [SerializeField]
    public int pv = 10;

    protected virtual void Start()
    {
        
    }

    protected virtual void Update()
    {
        
    }

    public virtual int TakeDamage(int dg, Personnage responsable)
    {
        // Dead objects absorb hits and report 0.
        if(bMort)
        {
            return 0;
        }
        // Armour is subtracted flat; with armure above dg the hit deals nothing.
        dg = Mathf.Max(0, dg - armure);
        pv -= dg;

        print("degat " + name + " " + dg);
        if (pv <= 0)
        {
            Mort(responsable);
        }
        return dg;
    }
    protected virtual void Mort(Personnage responsable)
    {
        print("mort " + name);
        anim.SetTrigger("Mort");
        // The combat AI and later hits check this flag to ignore the object.
        bMort = true;
    }
    
}
