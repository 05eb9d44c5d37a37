/*
 * Checks the popup manager's queue and the generic, info and language popups. A request made to
 * wait opens only after the popups before it have closed, while any other request opens at once on
 * top. When a popup closes, the manager opens the next waiting request whose IsValid is still true
 * and drops the invalid ones. Texts are read back through the LocalizedText components, in child
 * order.
 */
using System.Linq;
using IXBERO.Core;
using LanvoRix;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : GameTest
{
    /// <summary>
    /// A request whose validity the test can switch off while it waits, to see the manager skip it.
    /// </summary>
    private class TestRequest : GenericPopupRequest
    {
        public bool Valid = true;

        public TestRequest(string title, bool enqueue)
            : base(Localization.Literal(title), null, Localization.Key("ok"), null, null, null, null, null, true, enqueue)
        {
        }

        public override bool IsValid
        {
            get { return Valid; }
        }
    }

    private static PopupManager Popups
    {
        get { return SingletonMonobehaviour<PopupManager>.Instance; }
    }

    /// <summary>
    /// Reads the first LocalizedText under the popup, which holds the title in these popups.
    /// </summary>
    private static string Title(PopupBaseState popup)
    {
        return popup.GetComponentsInChildren<LocalizedText>()[0].TextField.text;
    }

    [Fact]
    public void WaitingRequestsOpenInTurnAndInvalidOnesAreDropped()
    {
        Popups.RequestPopup(new TestRequest("A", true));
        var waiting = new TestRequest("B", true);
        Popups.RequestPopup(waiting);
        Popups.RequestPopup(new TestRequest("C", true));
        Popups.RequestPopup(new TestRequest("invalid", false) { Valid = false });
        // A opens at once because nothing was open; B and C wait behind it, and the invalid
        // request never shows.
        Assert.Equal("A", Title(Popups.CurrentPopup));

        Popups.RequestPopup(new TestRequest("D", false));
        // A request that does not wait opens on top of A straight away.
        Assert.Equal("D", Title(Popups.CurrentPopup));

        Popups.CurrentPopup.ClosePopup();
        // Closing D brings A back.
        Assert.Equal("A", Title(Popups.CurrentPopup));

        waiting.Valid = false;
        // B turned invalid while it waited, so closing A skips B and opens C.
        Popups.CurrentPopup.ClosePopup();
        Assert.Equal("C", Title(Popups.CurrentPopup));

        // Closes every remaining popup.
        Popups.CloseRecursive();
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void OkAndCancelRunTheirActionAfterThePopupClosed()
    {
        var log = "";
        GenericPopupState popup = null;
        // The ok action records whether the popup had already closed when it ran.
        Popups.RequestPopup(GenericPopupRequest.GetOkCancelPopup(Localization.Key("error"), Localization.Literal("body"), null,
            () => log += "ok:" + popup.Closed, () => log += "cancel", false, true));
        popup = (GenericPopupState)Popups.CurrentPopup;
        var texts = popup.GetComponentsInChildren<LocalizedText>().Select(t => t.TextField.text).ToArray();
        Assert.Equal(new[] { "Error", "body", "OK", "Cancel" }, texts);

        // DismissPopup leaves this popup open.
        Popups.DismissPopup();
        Assert.Same(popup, Popups.CurrentPopup);

        popup.GreenButton();
        // Once ok has closed the popup, the red button no longer reaches the cancel action, so the
        // log holds only the ok entry.
        popup.RedButton();
        Assert.Equal("ok:True", log);

        Popups.RequestPopup(GenericPopupRequest.GetOkCancelPopup(null, null, null, () => log += "ok", () => log += "cancel", true, true));
        ((GenericPopupState)Popups.CurrentPopup).RedButton();
        Assert.Equal("ok:Truecancel", log);

        var closed = false;
        // A popup with only a close action, which runs when the popup is dismissed.
        Popups.RequestPopup(new GenericPopupRequest(null, null, null, null, null, null, null, () => closed = true, true, false));
        Popups.DismissPopup();
        Assert.True(closed);
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void InfoPopupRunsItsCloseAction()
    {
        Popups.RequestPopup(new InfoSpritePopupRequest());
        var popup = (InfoSpritePopupState)Popups.CurrentPopup;
        var closed = false;
        popup.UpdateInfo("icon", null, "Title", "Body", () => closed = true);
        Assert.Equal(new[] { "Title", "Body" }, popup.GetComponentsInChildren<Text>().Select(t => t.text).ToArray());

        popup.CloseButton();

        Assert.True(closed);
        Assert.Null(Popups.CurrentPopup);
    }

    [Fact]
    public void ChoosingALanguageSwitchesTheTextsShown()
    {
        Popups.RequestPopup(GenericPopupRequest.GetOkCancelPopup(null, null, null, null, null, false, true));
        // The fourth text is the cancel button, in the order Error, body, OK, Cancel shown above.
        var cancel = Popups.CurrentPopup.GetComponentsInChildren<LocalizedText>()[3];
        Assert.Equal("Cancel", cancel.TextField.text);

        Popups.RequestPopup(new LanguagePopupRequest());
        var items = Popups.CurrentPopup.GetComponentsInChildren<LanguageItem>();
        Assert.Equal(new[] { "en", "nl" }, items.Select(item => item.GetComponentInChildren<Image>().sprite.name));
        // Picks the second language, nl.
        items[1].OnClicked();

        Assert.Equal("nl", Singleton<PELNEZASettings>.Instance.CultureIdentifier);
        // A popup that is already open switches its text to the new language.
        Assert.Equal("Annuleren", cancel.TextField.text);
        // The language popup closes after the choice, leaving the generic popup on top.
        Assert.IsType<GenericPopupState>(Popups.CurrentPopup);
    }
}
