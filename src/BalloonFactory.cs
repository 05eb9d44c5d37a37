using System;
using PELNEZA;

/// <summary>
/// Makes one kind of balloon, one at a time: a new one comes once the last is gone, the cool-down
/// after it was shown and the one after it was collected have passed, and CanProduce allows.
/// </summary>
public abstract class BalloonFactory : ICanSerialize
{
    private const string LastCollectedKey = "LastCollected";
    private const string LastShownKey = "LastShown";

    private Balloon _balloon;

    protected BalloonFactory()
    {
        LastCollectedTimestamp = LastShownTimestamp = DateTime.MinValue;
    }

    protected BalloonFactory(StorageDictionary storage)
    {
        LastCollectedTimestamp = storage.GetDateTime(LastCollectedKey, DateTime.MinValue);
        LastShownTimestamp = storage.GetDateTime(LastShownKey, DateTime.MinValue);
    }

    public virtual int CoolDownAfterCollectInMinutes { get { return 5; } }

    public virtual int CoolDownAfterShowInMinutes { get { return 5; } }

    public DateTime LastCollectedTimestamp { get; private set; }

    public DateTime LastShownTimestamp { get; private set; }

    public virtual bool CanProduce()
    {
        var now = DateTimeWrapper.UtcNow;
        return _balloon == null && now >= LastCollectedTimestamp.AddMinutes(CoolDownAfterCollectInMinutes) && now >= LastShownTimestamp.AddMinutes(CoolDownAfterShowInMinutes);
    }

    /// <summary>
    /// A new balloon, or null when none may come now.
    /// </summary>
    public Balloon Produce()
    {
        if (!CanProduce())
            return null;
        _balloon = CreateBalloonInstance();
        LastShownTimestamp = DateTimeWrapper.UtcNow;
        _balloon.CollectedEvent += OnBalloonCollected;
        _balloon.ExpiredEvent += OnBalloonGone;
        return _balloon;
    }

    protected abstract Balloon CreateBalloonInstance();

    private void OnBalloonCollected(Balloon balloon)
    {
        LastCollectedTimestamp = DateTimeWrapper.UtcNow;
        OnBalloonGone(balloon);
    }

    private void OnBalloonGone(Balloon balloon)
    {
        balloon.CollectedEvent -= OnBalloonCollected;
        balloon.ExpiredEvent -= OnBalloonGone;
        _balloon = null;
    }

    public StorageDictionary Serialize()
    {
        var storage = new StorageDictionary();
        storage.Set(LastCollectedKey, LastCollectedTimestamp);
        storage.Set(LastShownKey, LastShownTimestamp);
        return storage;
    }
}
