/*
 * Applies a one-shot pickup when an object tagged Player enters its 2D trigger. The chosen kind
 * acts on the player or on the main camera, and a task is reported to sceneControl when isTask is
 * set. The clip then plays on the shared effects source, and the pickup destroys itself.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    private enum TypeOfCollectable
    {
        Duplicate,
        Life,
        Jump,
        Size,
        UpsideDown
    }



    [SerializeField]
    private TypeOfCollectable typeOfCollectable;
    [Space(15)]
    [SerializeField]
    private SceneControl sceneControl;
    [SerializeField]
    private AudioClip sound;
    [Space(15)]
    [SerializeField]
    private Utility utlity;
    [SerializeField]
    private bool isTask;



    private AudioControl audioControl;

    
    
    void Start()
    {
        audioControl = AudioControl.instance;
    }

    void Update()
    {
        
    }



    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.CompareTag("Player"))
        {
            PlayerChar playerCharComp = _coll.GetComponent<PlayerChar>();

            switch (typeOfCollectable)
            {
                case TypeOfCollectable.Duplicate:
              
                    playerCharComp.Duplicate();
                    break;

                case TypeOfCollectable.Life:

                    float playerHealth = utlity.GetPlayerHealth();
                    playerHealth += 1.1f;   // Для полноценного восполнения жизни   
                    utlity.SetPlayerHealth(true, playerHealth);
                    playerCharComp.InitialHealthhUpdate();
                    break;

                case TypeOfCollectable.Jump:

                    playerCharComp.ProximityJumpAutomatically();
                    break;


                case TypeOfCollectable.Size:

                    // The scale factor is stored in the first child's local z position. The
                    // player's whole local scale is multiplied by it, so 0.5 halves the player and
                    // 2 doubles it.
                    float gotScale = transform.GetChild(0).localPosition.z;
                    playerCharComp.SetScale(playerCharComp.transform.localScale * gotScale);
                    if (gotScale > 1) // это первый увеличивающий артефакт, я не могу знать какой будет масштаб потом, но первыйй пусть будет
                    { playerCharComp.transform.position += new Vector3(0f, gotScale, 0f); }
                    break;
                    

                case TypeOfCollectable.UpsideDown:

                    Transform camTransform = Camera.main.transform;
                    Vector3 camTransformRot = camTransform.rotation.eulerAngles;
                    // Adds 180 degrees about z, so a second such pickup turns the view back
                    // upright.
                    camTransformRot.z += 180;
                    camTransform.rotation = Quaternion.Euler(camTransformRot);
                    break;
                

                default:
                    break;
            }
            if (isTask)
            { sceneControl.TaskCompletion(); }

            // The sound runs on the shared source, which survives the Destroy below. The new clip
            // replaces whatever that source was playing.
            audioControl.effects.clip = sound;
            audioControl.effects.loop = false;
            audioControl.effects.Play();
            Destroy(gameObject);
        }
    }
}
