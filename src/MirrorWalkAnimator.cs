/*
 * Mirrors the object horizontally to match the animator's integer Direction parameter, checked
 * each frame. It sets the x scale captured in Start to its negative for directions 0 and 1 and
 * restores it for any other value.
 */
using UnityEngine;

public class MirrorWalkAnimator : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    private float scale;
    /// <summary>
    /// Starts at -1 so the first Update applies a scale, unless Direction also reads -1.
    /// </summary>
    private int cachedDirection = -1;

    private void Start()
    {
        scale = transform.localScale.x;
    }

    private void Update()
    {
        Flip();
    }

    private void Flip()
    {
        int currentDirection = animator.GetInteger("Direction");
        if (currentDirection == cachedDirection) //No need to do any more calculations if we haven't changed directions
        {
            return;
        }
        cachedDirection = currentDirection;
        var isLeft = 0 == currentDirection || 1 == currentDirection;
        var newScale = this.transform.localScale;
        newScale.x = isLeft ? -scale : scale;
        transform.localScale = newScale;
    }
}
