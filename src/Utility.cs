/*
 * A ScriptableObject asset that holds shared game data: player health, boss task outcomes, a
 * seven-key secret code and the player's attempt at it, audio volumes, a saved player position and
 * scale, and the previous scene index. Public delegate fields act as hooks, and some setters here
 * invoke them so subscribers can react. A code is filled in with AddKeyToGrandmaCode.
 * StartCodeInputAttempt then resets the attempt, and the seventh AddToCodeAttempt call compares
 * the attempt with the code. ResetAll clears health, code, tasks and scene visits.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Utility", menuName = "Scriptable Objects/Utility")]
public class Utility : ScriptableObject
{
    [SerializeField]
    private int numberOfBossTasks;
    [SerializeField]
    private SceneInfo[] sceneInfos;
    public int NumberOfBossTasks{get{return numberOfBossTasks;}}
    public int CodeCheckCounter{get{return codeCheckCounter;}}
    public float PlayerHealth{get {return playerHealth;}}
    /// <summary>
    /// Returns the live list rather than a copy, so callers can add or clear tasks through it
    /// directly.
    /// </summary>
    public List<BossTask> BossTasks{get {return bossTasks;}}
    public int PreviousSceneIndex{get{return previousSceneIndex;}}
    /// <summary>
    /// This is the only property with a setter; the other fields change only through the methods
    /// below.
    /// </summary>
    public Dialogue CurrentDialogue{get {return currentDialogue;} set{currentDialogue = value;}}

    /// <summary>
    /// When _changed is false, the stored health is kept and simply sent again, which refreshes
    /// listeners without changing it. PlayerHealthUpdate is invoked directly, so it needs a
    /// subscriber first.
    /// </summary>
    public void SetPlayerHealth(bool _changed, float _health)
    {
        if(_changed){playerHealth = _health;}
        PlayerHealthUpdate(playerHealth);
    }

    public float GetPlayerHealth(){return playerHealth;}

    /// <summary>
    /// Resets the counter and allocates a fresh seven-slot attempt. If the code is not seven keys
    /// long (for example, after ClearGrandmaCode left it empty), it becomes seven Up keys, so the
    /// comparison has seven entries to check.
    /// </summary>
    public void StartCodeInputAttempt()
    {
        codeCheckCounter = 0;
        grandmaCodeAttempt = new Key[7];

        if(grandmaCode.Length != 7)
        {
            grandmaCode = new Key[7];
            for(int i = 0; i < grandmaCode.Length; i++){grandmaCode[i] = Key.Up;}
        }
    }

    public void AddToCodeAttempt(Key _key)
    {
        // The counter rises before the write, so the first key lands at index 0. Keys after the
        // seventh still raise the counter, but the check below ignores them.
        codeCheckCounter++;

        if(codeCheckCounter < 8)
        {
            grandmaCodeAttempt[codeCheckCounter-1] = _key;
            CodeKeyInput(_key);
            // On the seventh key, the attempt is compared slot by slot and the loop stops at the
            // first mismatch. For example, Up,Up,Down against Up,Up,Left ends at slot 2 with
            // false. GrandmaCodeMatchingResult fires once per attempt.
            if(codeCheckCounter == 7)
            {
                bool codeMatches = false;
                for(int i = 0; i < grandmaCode.Length; i++)
                {
                    if(grandmaCode[i] == grandmaCodeAttempt[i])
                    {
                        codeMatches = true;
                    }

                    else
                    {
                        codeMatches = false;
                        break;
                    }
                }

                GrandmaCodeMatchingResult(codeMatches);
            }
        }
    }

    public void ActivateGrandmaCode()
    {
        // Replaces the code with seven None slots, which AddKeyToGrandmaCode then fills in one
        // index at a time.
        grandmaCode = new Key[7];
        for(int i = 0; i < grandmaCode.Length; i++)
        {
            grandmaCode[i] = Key.None;
        }
    }

    public void AddKeyToGrandmaCode(int _keyIndex, int _grandmaIndex)
    {
        Key key;
        // _keyIndex is not the Key enum value. Indexes 0 to 3 map to Up, Right, Down, Left, while
        // the enum is ordered Left, Right, Up, Down. Any other index falls back to Up.
        switch(_keyIndex)
        {
            case 0:
                key = Key.Up;
            break;
            case 1:
                key = Key.Right;
            break;
            case 2:
                key = Key.Down;
            break;
            case 3:
                key = Key.Left;
            break;
            default:
                key = Key.Up;
            break;
        }

        // An empty code, as left by ClearGrandmaCode, is first rebuilt as seven None slots, so any
        // _grandmaIndex from 0 to 6 can be written.
        if(grandmaCode.Length == 0)
        {
            ActivateGrandmaCode();
        }

        grandmaCode[_grandmaIndex] = key;
    }

    /// <summary>
    /// True only when every slot holds a key other than None. A zero-length code returns false
    /// because the loop never runs.
    /// </summary>
    private bool IsGrandmaCodeComplete()
    {
        bool isComplete = false;
        for(int i = 0; i < grandmaCode.Length; i++)
        {
            if(grandmaCode[i] != Key.None)
            {
                isComplete = true;
            }
            else
            {
                isComplete = false;
                break;
            }
        }
        return isComplete;
    }

    /// <summary>
    /// -1 matches the field's initial value.
    /// </summary>
    public void ResetPlayerHealth(){playerHealth = -1f;}

    /// <summary>
    /// Appends without checking BossTasksListFull or looking for duplicates, so the same scene
    /// index can appear more than once.
    /// </summary>
    public void AddBossTaskToList(int _sceneIndex, bool _kill)
    {
        BossTask newSceneObj = new BossTask(_sceneIndex, _kill);
        bossTasks.Add(newSceneObj);
    }

    /// <summary>
    /// Counts the tasks whose killMade is true; an empty list gives 0.
    /// </summary>
    public int ResultForLantern()
    {
        int result = 0;
        if(bossTasks.Count > 0)
        {
            for(int i = 0; i < bossTasks.Count; i++)
            {
                if(bossTasks[i].killMade)
                {
                    result++;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The list counts as full once its size reaches the serialized numberOfBossTasks, and it still
    /// counts as full if it grows past that.
    /// </summary>
    public bool BossTasksListFull()
    {
        if(bossTasks.Count >= numberOfBossTasks)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks 3 when every task was a kill, 5 when none was, and 4 for a mix; for example, 2 kills
    /// out of 3 tasks gives 4. An empty list has 0 kills, which equals its count of 0, so it takes
    /// the first branch and gives 3.
    /// </summary>
    public int FinalComicIndex()
    {
        int result;
        int numberOfKills = 0;
        for(int i = 0; i < bossTasks.Count; i++)
        {
            if(bossTasks[i].killMade)
            {
                numberOfKills++;
            }
        }

        if(numberOfKills == bossTasks.Count)
        {
            result = 3;
        }

        else if(numberOfKills == 0)
        {
            result = 5;
        }

        else
        {
            result = 4;
        }

        return result;
    }

    public void ClearGrandmaCode()
    {
        // Uses a zero-length array rather than null, so CodeAsString returns an empty string and
        // AddKeyToGrandmaCode rebuilds the slots.
        grandmaCode = new Key[0];
    }

    public void ClearBossTasksList()
    {
        bossTasks.Clear();
        
    }

    public void SetMusicVolume(float _volume)
    {
        musicVolume = _volume;
    }

    public void SetEffectsVolume(float _volume)
    {
        effectsVolume = _volume;
    }

    public void ResetAudioVolumes()
    {
        // These are the same 0.8 defaults the fields start with.
        musicVolume = 0.8f;
        effectsVolume = 0.8f;
    }

    public float GetMusicVolume()
    {
        return musicVolume;
    }

    public float GetEffectsVolume()
    {
        return effectsVolume;
    }

    public string CodeAsString()
    {
        string codeString = "";

        if(grandmaCode.Length != 0)
        {
            for(int i = 0; i < grandmaCode.Length; i++)
            {
                // A set key prints as its name followed by ", ", and an unset slot prints as
                // "____" with no separator. For example, Up then None gives "Up, ____".
                codeString += (grandmaCode[i] != Key.None) ? grandmaCode[i].ToString() + ", " : "____";
            }
        }
        
        return codeString;
    }

    public void SetPreviousSceneIndex(int _index){previousSceneIndex = _index;}

    public void MarkAllScenesVisitedOrNot(bool _visitedOrNot)
    {
        for(int i = 0; i < sceneInfos.Length; i++)
        {
            sceneInfos[i].MarkVisitedOrNot(_visitedOrNot);
        }
    }

    /// <summary>
    /// Compares against previousSceneIndex, the value stored by SetPreviousSceneIndex.
    /// </summary>
    public bool CompareCurrentSceneIndex(int _index)
    {
        if(previousSceneIndex == _index)
        {
            return true;
        }
        return false;
    }

    public void SavePlayerPositionAndScale(Vector3 _position, Vector3 _scale)
    {
        playerPosition = _position;
        playerScale = _scale;
    }

    public Vector3 SavedPlayerPosition()
    {return playerPosition;}

    public Vector3 SavedPlayerScale()
    {return playerScale;}

    /// <summary>
    /// Leaves the volumes, the saved position and scale, the previous scene index and the current
    /// dialogue unchanged.
    /// </summary>
    public void ResetAll()
    {
        ResetPlayerHealth();
        ClearGrandmaCode();
        ClearBossTasksList();
        MarkAllScenesVisitedOrNot(false);
    }
    #region delegates
    /// <summary>
    /// Assigning one of these public delegate fields with = replaces every earlier subscriber,
    /// while += adds one. Within this class, only PlayerHealthUpdate, CodeKeyInput and
    /// GrandmaCodeMatchingResult are invoked.
    /// </summary>
    public delegate void DialogueCallBack();
    public DialogueCallBack DialogueBegins;
    public DialogueCallBack EndsWithGateOpening;
    public DialogueCallBack StartFight;
    public DialogueCallBack ContinuePlaying;
    public DialogueCallBack ContinueWithTaskCompletion;

    public delegate void PlayerHealthCallback(float health);
    public PlayerHealthCallback PlayerHealthUpdate;

    public delegate void GrandmaCodeCallback();
    public GrandmaCodeCallback GrandmaCodeComplete;

    /// <summary>
    /// None marks an unset slot in the code.
    /// </summary>
    public enum Key{Left, Right, Up, Down, None};
    public delegate void CodeAtemptInputCallback(Key _key);
    public CodeAtemptInputCallback CodeKeyInput;

    public delegate void GrandmaCodeDisplayCallBack(string _codeAsString);
    public GrandmaCodeDisplayCallBack PieceOfCodeGenerated;

    public delegate void SecretCodeCallback(bool _isMatching);
    public SecretCodeCallback GrandmaCodeMatchingResult;

    public delegate void BossHealthCallBack(float _number);
    public BossHealthCallBack BossHealthUpdate;

    public delegate void HitCallback(Vector3 _hitPosition, int _type, float _healthAmount);
    public HitCallback SpawnHitSprite;

    public delegate void ComicsCallback();
    public ComicsCallback CloseComics;

    public delegate void BossFightCallback(bool _kill);
    public BossFightCallback CloseBossComic;

    public delegate void ChaseCallback();
    public ChaseCallback ChaseSwitch;

    #endregion

    #region private variables

    [SerializeField]
    private float playerHealth = -1;
    [SpaceAttribute]
    [SerializeField, HeaderAttribute("Boss tasks. Create members. The number of members will define the number of bosses.")]
    private List<BossTask> bossTasks = new List<BossTask>();
    private Key[] grandmaCodeAttempt;
    /// <summary>
    /// grandmaCode is the target sequence and grandmaCodeAttempt holds the player's input. Neither
    /// is serialized.
    /// </summary>
    private Key[] grandmaCode;

    private int codeCheckCounter;

    private Vector3 playerPosition;
    private Vector3 playerScale;
    private bool playerTransformsAreSaved;

    [SerializeField]
    private int previousSceneIndex;
    private Dialogue currentDialogue;
    private float musicVolume = 0.8f, effectsVolume = 0.8f;

    #endregion
    /// <summary>
    /// BossTask is a value type, so bossTasks[i] yields a copy, and changing that copy's fields
    /// does not change the list entry.
    /// </summary>
    [System.Serializable]
    public struct BossTask
    {
        //scene index - task number!
        public int sceneIndex;
        public bool killMade;

        public BossTask(int _sceneIndex, bool _killMade)
        {
            killMade = _killMade;
            sceneIndex = _sceneIndex;
        }
    }
}
