/// <summary>
/// The popups that the main screen's buttons open, each with its plainest state.
/// </summary>
public class ShopPopupRequest : PopupRequest
{
    /// <summary>
    /// The tab to open and the show-all flag are fixed at construction; the setters are private.
    /// </summary>
    public ShopPopupRequest(PELNEZAEnums.ShopMenuTabs tab, bool showAll)
        : base(typeof(ShopPopupState), enqueue: false)
    {
        Tab = tab;
        ShowAll = showAll;
    }

    /// <summary>
    /// Read-only from outside once the request is built.
    /// </summary>
    public PELNEZAEnums.ShopMenuTabs Tab { get; private set; }
    public bool ShowAll { get; private set; }
}

public class QuanoTroMenuPopupRequest : PopupRequest
{
    /// <summary>
    /// Each request from here on only names its popup state type and passes enqueue: false,
    /// carrying no data.
    /// </summary>
    public QuanoTroMenuPopupRequest() : base(typeof(QuanoTroMenuPopupState), enqueue: false) { }
}

public class RoadSelectionPopupRequest : PopupRequest
{
    public RoadSelectionPopupRequest() : base(typeof(RoadSelectionPopupState), enqueue: false) { }
}

public class SettingsPopupRequest : PopupRequest
{
    public SettingsPopupRequest() : base(typeof(SettingsPopupState), enqueue: false) { }
}

public class LeaderboardsPopupRequest : PopupRequest
{
    public LeaderboardsPopupRequest() : base(typeof(LeaderboardsPopupState), enqueue: false) { }
}

/// <summary>
/// Requests the ALDEFEN login popup, in the same way as the others.
/// </summary>
public class ALDEFENLoginPopupRequest : PopupRequest
{
    public ALDEFENLoginPopupRequest() : base(typeof(ALDEFENLoginPopupState), enqueue: false) { }
}

/// <summary>
/// Makes a new account.
/// </summary>
public class ALDEFENCreatePopupRequest : PopupRequest
{
    public ALDEFENCreatePopupRequest() : base(typeof(ALDEFENCreatePopupState), enqueue: false) { }
}
