/// <summary>
/// The quests, or the daily quests only.
/// </summary>
public class QuestPopupRequest : PopupRequest
{
    public QuestPopupRequest(bool daily)
        : base(typeof(QuestPopupState), enqueue: false)
    {
        Daily = daily;
    }

    public bool Daily { get; private set; }
}
