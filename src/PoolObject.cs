using UnityEngine;

/// <summary>
/// Handles information for our poolable objects.
/// </summary>
[DisallowMultipleComponent]
[AddComponentMenu("")]
public class PoolObject : MonoBehaviour {

    /// <summary>
    /// Name of the pool this object came from.
    /// </summary>
    public string poolName;

    /// <summary>
    /// Is this object currently being pooled or is it active in the scene?
    /// </summary>
    public bool isPooled;

}
