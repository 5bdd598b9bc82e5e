/*
 * Central UI controller. It opens on the title screen with the player frozen, then shows the
 * controls, then unfreezes the player and shows the stats. Other code calls it to show the
 * dialogue box, the player's thought, NPC thought bubbles, the quit menu and the ending. It also
 * forwards life, resource and plan updates to the stats panel. While a dialogue is anchored, the
 * box is kept over that world object each frame.
 */
using UnityEngine;

public class Interface : MonoBehaviour
{
    [SerializeField]
    private Dialogue dialogue;
    [SerializeField]
    private Stats stats;
    [SerializeField]
    private Pensee pensee;
    [SerializeField]
    private GameObject title;
    [SerializeField]
    private GameObject controles;
    [SerializeField]
    private GameObject fin;
    [SerializeField]
    private GameObject quit;
    [SerializeField]
    private Joueur joueur;
    /// <summary>
    /// The world object the dialogue box follows; it is null when no dialogue is open.
    /// </summary>
    private GameObject ancre;
    [SerializeField]
    private GameObject prefabPenseeNPC;

    void Start()
    {
        title.gameObject.SetActive(true);
        // The player stays frozen until CloseControles ends the title-then-controls sequence.
        joueur.Stop(true);
    }

    void Update()
    {
        MoveToAncreIfP();
    }

    public void LaunchQuit()
    {
        quit.SetActive(true);
        // The quit menu freezes the player; Resume undoes both.
        joueur.Stop(true);
    }
    public void Resume()
    {
        quit.SetActive(false);
        joueur.Stop(false);
    }
    public void Quit()
    {
        Application.Quit();
    }

    private void MoveToAncreIfP()
    {
        if(ancre)
        {
            Vector2 viewportPosition = Camera.main.WorldToViewportPoint(ancre.transform.position);
            if(dialogue.gameObject.activeSelf)
            {
                // Viewport coordinates (0..1) are scaled to the screen, e.g. (0.5, 0.5) gives
                // (640, 360) at 1280×720.
                dialogue.transform.position = new Vector2(viewportPosition.x * Screen.width, viewportPosition.y * Screen.height);
            }
        }
    }
    public void LaunchPenseeNPC(GameObject _ancre, string txt)
    {
        // Each call spawns a new bubble as a child of this object, and each bubble removes itself
        // when its own timer runs out.
        Instantiate(prefabPenseeNPC, transform).GetComponent<PenseeNPC>().Init(_ancre, txt);
    }
    public void LaunchFin()
    {
        fin.SetActive(true);
    }
    public void CloseTitle()
    {
        title.SetActive(false);
        controles.SetActive(true);
    }
    public void CloseControles()
    {
        stats.gameObject.SetActive(true);
        controles.SetActive(false);
        joueur.Stop(false);
    }
    public void AddPlan()
    {
        stats.AddPlan();
    }
    public void UpdateVie(int vie)
    {
        stats.UpdateVie(vie);
    }
    public void UpdateStats(int _nbViande, int _nbPiece, int _nbBois, int _nbBoisMax)
    {
        stats.UpdateStats(_nbViande, _nbPiece, _nbBois, _nbBoisMax);
    }
    public void CacheDialogue()
    {
        dialogue.gameObject.SetActive(false);
        // Clearing the anchor stops the per-frame repositioning.
        ancre = null;
    }
    public void CachePensee()
    {
        pensee.gameObject.SetActive(false);
    }
    public void InitPensee(string txt)
    {
        pensee.gameObject.SetActive(true);
        pensee.Init(txt);
    }
    public void InitDialogue(string txt, string reponse0, string reponse1, GameObject _ancre)
    {
        // The text is set before the box is activated, and the box is placed at once rather than
        // waiting for the next Update.
        dialogue.Init(txt, reponse0, reponse1);
        dialogue.gameObject.SetActive(true);
        ancre = _ancre;
        MoveToAncreIfP(); 
    }
}
