using UnityEngine;

/// <summary>
/// What a commercial building produces.
/// </summary>
public abstract class ProfitBehaviour : MonoBehaviour
{
}
