/// <summary>
/// Announces the level the player has reached and the buildings it unlocks.
/// </summary>
public class LevelUpPopupRequest : PopupRequest
{
    public LevelUpPopupRequest(int level)
        : base(typeof(LevelUpPopupState), enqueue: true)
    {
        Level = level;
    }

    public int Level { get; private set; }
}
