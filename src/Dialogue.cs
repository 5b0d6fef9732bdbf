/*
 * Runs one NPC conversation whose lines are Response assets loaded from the Resources folder named
 * after dialogueIndex. When the player enters its box trigger, it becomes the current dialogue in
 * Utility and the buttons open in Interface. The collider is turned off on entry and on
 * Deactivate, so the trigger fires again only after ColliderSwitch(true). Callers ask
 * ResponseOfIndex for the lines of a step, and PlayAnimation shows one adjacent animation beside
 * them. Indices of 500 and above mark a grandma dialogue, which also feeds one random key into
 * Utility's grandma code.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dialogue : MonoBehaviour
{
    [SerializeField]
    private Interface iFace;
    [SerializeField]
    private Utility utility;
    [SerializeField]
    private int dialogueIndex;
    [SerializeField]
    private RectTransform[] dialogueParentPositions;
    [Header("the dialouge is destroyed after showing. \n Made for rotating environment scene")]
    [Space(15)]
    [SerializeField]
    private bool destroyAfterDisplaying;
    [Header("Animated objects showed with the responses. \n Made for the Fairy Help")]
    [Space(15)]
    [SerializeField]
    private GameObject[] adjacentAnimations;
    [SerializeField]
    private GameObject Npc;



    private Response[] responses;
    private BoxCollider2D colldr;
    private Animator animatorNPC;
    private bool isActive;



    public int dialogueIndexPublic
    {
        get { return dialogueIndex; }
    }
    public bool IsActive
    {
        get { return isActive; }
    }



    private void Awake()
    {
        colldr = GetComponent<BoxCollider2D>();
        TurnOffAdjacentAnimations();
        if (Npc != null)
        { animatorNPC = Npc.GetComponent<Animator>(); }
        
        // Example: dialogueIndex 12 loads every Response under Resources/Dialogues/12.
        responses = Resources.LoadAll<Response>("Dialogues/" + dialogueIndex.ToString());
        if (responses.Length == 0)
        { Debug.Log("Dialogue has NO responses !"); }
    }
    private void Start()
    {
       
    }

    private void Update()
    {
       
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.CompareTag("Player") && colldr.enabled == true)
        {
            utility.CurrentDialogue = this;
            utility.DialogueBegins();
            iFace.UpdateDialogueButtons(0, Response.Instruction.None);

            // Together with the enabled check above, this stops repeated entries from restarting
            // the conversation.
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            isActive = true;
            if (animatorNPC != null)
            { animatorNPC.SetTrigger("talk"); }
        }
    }
    public void Deactivate()
    {
        // With destroyAfterDisplaying set, the object is removed at once and none of the reset
        // below runs.
        if (destroyAfterDisplaying)
        { Destroy(gameObject); return; }

        ColliderSwitch(false);
        isActive = false;

        if (animatorNPC != null)
        { animatorNPC.SetTrigger("sleep"); }

        TurnOffAdjacentAnimations();

        if (dialogueIndex >= 500)   // its a grandma index
        {
            for (int i = 0; i < transform.childCount; i++)
            { transform.GetChild(i).gameObject.SetActive(false); }
            // Disable all adjacent prefabs
        }
    }
    public Response[] ResponseOfIndex(int _index)
    {
        List<Response> responseList = new List<Response>();
        // Order follows the array from LoadAll, and every response sharing the index is kept.
        for (int i = 0; i < responses.Length; i++)
        {
            if (responses[i].Index == _index)
            {
                responseList.Add(responses[i]);
            }
        }

        if (dialogueIndex >= 500)   // its a grandma index
        {
            
            // Picks one of the first four lines and copies it over every entry of a copy, so the
            // loaded Response asset keeps all its lines; Content needs at least four entries.
            int keyIndex = Random.Range(0, 4);
            responseList[0] = Instantiate(responseList[0]);

            for (int i = 0; i < responseList[0].Content.Length; i++)
            { responseList[0].Content[i] = responseList[0].Content[keyIndex]; }

            // GrandmaIndex strips the 500 offset, so dialogue 503 passes 3 along with the key.
            utility.AddKeyToGrandmaCode(keyIndex, GrandmaIndex());
            iFace.DisplayGrandmaCode();
        }
        return responseList.ToArray();
    }
    public void TurnOffAdjacentAnimations()
    {
        if (adjacentAnimations != null && adjacentAnimations.Length > 0)
        {
            for (int i = 0; i < adjacentAnimations.Length; i++)
            {
                if (adjacentAnimations[i] != null)
                { adjacentAnimations[i].SetActive(false); }
            }
        }
    }
    public void PlayAnimation(int _index)
    {
        TurnOffAdjacentAnimations();
        // An index past the end leaves every animation off, since all were turned off just above.
        if (adjacentAnimations.Length > 0 && _index < adjacentAnimations.Length)
        {
            if (adjacentAnimations[_index] != null)
            { adjacentAnimations[_index].SetActive(true); }
        }
    }
    public void ColliderSwitch(bool _enabled)
    {
        colldr.enabled = _enabled;
    }
    public RectTransform DialogueParentPosition(int _index)
    {
        // A new 600 by 300 object is created on every call, and destroyed when a configured parent
        // replaces it.
        RectTransform parent = new GameObject().AddComponent<RectTransform>();
        parent.sizeDelta = new Vector2(600f, 300f);

        // When a configured parent is returned, the caller gets the scene object itself, so
        // changes to it persist between calls.
        if (dialogueParentPositions.Length > 0 && _index < dialogueParentPositions.Length && dialogueParentPositions[_index] != null)
        { Destroy(parent.gameObject); parent = dialogueParentPositions[_index]; }
        else
        { 
            Debug.Log("There is no reference dimensions for the dialogue parent. So you are using default dimensions");
        }
        return parent;
    }
    public int GrandmaIndex()
    {
        // Example: dialogue 503 gives 3. The result is only meaningful for indices of 500 and
        // above.
        return dialogueIndex - 500;
    }
    public void SetReferences(Interface _iFace, Utility _utility)
    {
        // Inspector references take priority; the passed ones only fill fields left unset.
        if (iFace == null)
        { iFace = _iFace; }
        if (utility == null)
        { utility = _utility; }

    }
}
