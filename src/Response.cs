/*
 * Holds one text response as an asset: its pages of text, its own index, the index of the response
 * that follows, and an Instruction acted on once it is confirmed.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Response", menuName = "Scriptable Objects/Response")]
public class Response : ScriptableObject
{
    [SerializeField, TextArea(1, 10)] private string[] content;

    [SerializeField] private int index;

    public string[] Content => content;
    public int Index => index;

    [Space, Header("Responses with this index will folow.\nIndex of 100 means no response follows\nand a special instruction should be assigned"), SerializeField] private int nextIndex;
    public int NextIndex => nextIndex;
    public enum Instruction { None, ContinuePlaying, ContinueWithTaskCompletion, OpenGate, StartFinalFight, StartFight, EnableFallings, GameOver, CloseComics, KillBoss, SaveBoss}

    /// <summary>
    /// Defaults to None, the first enum value, when nothing is chosen in the Inspector.
    /// </summary>
    [SerializeField] private Instruction instructionAfterConfirmation;
    public Instruction InstructionAfterConfirmation => instructionAfterConfirmation;  
}
