using UnityEngine;

/// <summary>
/// The surfaces that the object may stand or walk on.
/// </summary>
public class AttachedElementTypeList : MonoBehaviour
{
    public PELNEZAEnums.SurfaceType[] elementTypes = new PELNEZAEnums.SurfaceType[0];
}
