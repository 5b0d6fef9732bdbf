/*
 * Holds a health value and reports each Damage call through one of two delegates.
 */
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
    private float current;

    private const float max = 1;

    public delegate void HealthChange();
    public HealthChange DestroyedCall, LoweredCall;

    public float Current { get { return current; } set { current = value; } }

    public void Damage(float _damageAmount)
    {
        // For example, 1 minus 0.4 leaves 0.6 and calls LoweredCall; both delegates must be
        // assigned first.
        current -= _damageAmount;

        if (current <= 0)
        {
            DestroyedCall();
        }
        else
        {
            LoweredCall();
        }
    }

    public void Maximize()
    {
        current = max;
    }

    public void SetHealth(float _health)
    {
        current = _health;
    }
}
