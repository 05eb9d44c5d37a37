/*
 * Drives a directional sprite animation. Callers pass a movement vector and a moving flag, and the
 * entry in directions that best matches the vector by dot product is chosen. Its enum and the
 * moving flag are then sent to the Animator's Direction and Moving parameters. With
 * randomizeSpeed, the animator speed is re-rolled every second, and is faster while moving. With
 * disappearWhenStill, the sprite is hidden whenever the creature is stopped.
 */
using UnityEngine;
using LanvoRix;

public class PELNEZAAnimatedCreature : MonoBehaviour
{
    [System.Serializable]
    public class DirectionDefinition
    {
        public Vector2 vectorDir;
        public Vehicle.Direction directionEnum;
    }

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Animator animator;

    private Vector2 _currentVector;
    private DirectionDefinition _currentAnimation;

    public DirectionDefinition[] directions;
    public bool disappearWhenStill = false;
    public bool randomizeSpeed = true;
    private bool _moving = true;

    void Start()
    {
        if (randomizeSpeed)
            InvokeRepeating("RandomizeSpeed", 0.5f, 1.0f);
    }

    void FitDirection() {
        DirectionDefinition best = null;
        // A starting value of −2 is below any dot product of unit vectors, so the first definition
        // always wins at first; best stays null only when directions is empty.
        float bestVal = -2f;

        foreach (DirectionDefinition def in directions)
        {
            // For example, a current vector of (1,0) scores 0.707 against (1,1) and 0 against
            // (0,1), so (1,1) is picked.
            float val = Vector2.Dot(def.vectorDir.normalized, _currentVector);

            if (val > bestVal)
            {
                bestVal = val;
                best = def;
            }
        }

        if (best == null)
            Debug.LogError(string.Format("Could not find best fit for direction {0}.", _currentVector));

        _currentAnimation = best;
    }

    void RandomizeSpeed()
    {
        animator.speed = _moving ? Random.Range(0.5f, 0.65f) : Random.Range(0.05f, 0.15f);
    }

    public void SetDirection(Vector2 direction, bool moving)
    {
        _currentVector = direction.normalized;
        _moving = moving;

        FitDirection();

        if (_currentAnimation == null)
        {
            Debug.LogError("_currentAnimation is null after SelectAnimation()");
            return;
        }

        animator.SetInteger("Direction", (int)_currentAnimation.directionEnum);
        animator.SetBool("Moving", _moving);

        if (disappearWhenStill)
            spriteRenderer.enabled = _moving;
    }

    public void SetMoving(bool moving)
    {
        _moving = moving;

        // Re-fits using the vector stored by the last SetDirection call.
        FitDirection();

        animator.SetBool("Moving", _moving);

        if (disappearWhenStill)
            spriteRenderer.enabled = _moving;
    }

} // class PELNEZAAnimatedCreature
