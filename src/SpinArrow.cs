using UnityEngine;

/// <summary>
/// The wheel's pointer: the wheel sets how hard the passing slots push it (0 rests it), and
/// apply tilts it by that push at once.
/// </summary>
public class SpinArrow : MonoBehaviour
{
    float force;

    public void setForce(float force)
    {
        this.force = force;
    }

    public void apply()
    {
        transform.localRotation = Quaternion.Euler(0, 0, -30 * force);
    }
}
