/*
 * A short-lived hit effect that SetProperties places, scales and tints, and that removes itself
 * after 0.4 seconds of play or at once when the game leaves the Play state.
 */
using UnityEngine;

public class Hit : MonoBehaviour
{
    private GameObject prefab;
    private bool displayed;
    private float counter;
    private SpriteRenderer spriteRenderer;


    void Start()
    {

    }

    void Update()
    {
        // The timer advances only during Play, and any other state destroys the effect at once
        // instead of pausing it.
        if (SceneControl.GameState == State.Play)
        {
            counter += Time.deltaTime;
            if (counter >= 0.4f)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void SetProperties(Vector3 _position, int _type)
    {
        transform.position = _position;
        spriteRenderer = GetComponent<SpriteRenderer>();

        Color color = Color.white;

        Vector3 scale = Vector3.one;

        // Types 0 to 2 give a larger, tinted sprite, largest for 0; any other value keeps scale 1
        // and white.
        switch (_type)
        {
            case 0:
                scale *= 1.3f;
                color = new Color(0.7f, 0.2f, 0.2f);
                break;
            case 1:
                scale *= 1.15f;
                color = new Color(0.7f, 0.2f, 0.7f);
                break;
            case 2:
                scale *= 1.05f;
                color = new Color(0.3f, 0.7f, 0.3f);
                break;
        }

        transform.localScale = scale;
        spriteRenderer.color = color;
        counter = 0;
    }
}
