using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Comic panel. The first three children are skipped, and every later child is one comic indexed
/// from zero.
/// </summary>
public class Comic : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] sounds;



    private Utility utility;
    private Interface iFace;
    private int currentIndex;
    private GameObject currentComic;
    private GameObject[] pictures;
    private int currentPictureIndex;
    private Dialogue dialogue;
    private AudioControl audioControl;
    private const int numberOfOmittedObjects = 3;



    public Dialogue ReturnDialogue()
    {
        return dialogue;
    }
    public void ShowNextPicture(int _index)
    {
        currentPictureIndex = _index;
        pictures[currentPictureIndex].SetActive(true);
    }
    public void GameEnd()
    {
        StartCoroutine(GameEndProcedures());
    }
    private IEnumerator GameEndProcedures()
    {
        audioControl.narrator.Stop();
        // sounds[1] is the ending narration and sounds[0] is the comic music, so the array needs
        // both.
        audioControl.narrator.clip = sounds[1];
        audioControl.narrator.Play();
        yield return new WaitForSeconds(5f);
        // Returns to scene 0 after five seconds of narration.
        SceneManager.LoadScene(0);
    }



    public void StartShowing(Interface _iFace, AudioControl _audioControl, Utility _utility, int _comicIndex)
    {
        iFace = _iFace;
        audioControl = _audioControl;
        utility = _utility;

        // Index 10 asks Utility for the final comic instead of using a fixed number.
        if (_comicIndex == 10)
        { currentIndex = utility.FinalComicIndex(); }
        else
        { currentIndex = _comicIndex; }
        
        iFace.StartComic(this);     // Set button to not interactable

        StartCoroutine(StartProcedures());
    }   // That method is called once per come, after game is finished
    private IEnumerator StartProcedures()
    {
        int startIndex = 0;
        int endIndex = transform.childCount - numberOfOmittedObjects;

        // Keeps only the chosen comic and destroys the others. An out-of-range index leaves
        // pictures null, and ShowNextPicture would then throw.
        for (int i = startIndex; i < endIndex; i++)
        {
            if (i == currentIndex)
            {
                currentComic = transform.GetChild(i + numberOfOmittedObjects).gameObject;

                dialogue = currentComic.GetComponent<Dialogue>();
                dialogue.SetReferences(iFace, utility);
                utility.CurrentDialogue = dialogue;
                pictures = new GameObject[currentComic.transform.childCount];

                for (int j = 0; j < currentComic.transform.childCount; j++)
                {
                    pictures[j] = currentComic.transform.GetChild(j).gameObject;
                    // Pictures start hidden and are shown one by one through ShowNextPicture.
                    pictures[j].SetActive(false);
                }
            }
            else
            {
                Destroy(transform.GetChild(i + numberOfOmittedObjects).gameObject);
            }
        }
        // Both the button and the music wait for the scene fade.
        yield return new WaitForSeconds(2.6f);   // to not allow interaction with the environment scene while dialogue is not ended

        iFace.UpdateDialogueButtons(0, Response.Instruction.None);  // Enable button interactivity

        ShowNextPicture(0);
        audioControl.MusicVolume(0.3f);
        if (audioControl.boss.isPlaying)
        { audioControl.boss.Stop(); }
        if (audioControl.background.isPlaying)
        { audioControl.background.Stop(); }
        
        audioControl.background.clip = sounds[0];           
        audioControl.background.loop = false;
        audioControl.background.Play();
    }   // That is done to wait for fade out and in, and to assert pictures after environment scene is gone
    public void StartShowing()
    {
        pictures[0].SetActive(true);
    }   // That is used as sub method by the Tutorial comic panel. Deals with pictures only, not with dialogue
}
