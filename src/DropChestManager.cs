using UnityEngine;

/// <summary>
/// The chests an island drops; the main screen shows its button for an island that has them.
/// </summary>
public class DropChestManager : MonoBehaviour
{
}
