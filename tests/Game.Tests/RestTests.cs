/*
 * Gathers small checks of scene-wide pieces: the spinner shown while the game scene fades in, the
 * GameObjectManager pool, TextStyle, the tutorial mask layout, the Android notifier's calls into
 * the plug-in and the storage of GameStats. Most tests build their objects directly rather than
 * through a scene. Several read Debug.Errors and Debug.Messages for what was logged.
 */
using System.Linq;
using IXBERO.Storage;
using LanvoRix;
using net.obnevex.localnotificationscheduler;
using PELNEZA;
using PELNEZAEnums;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game scene's fade-in, the object pool, the text styles, the tutorial mask, the local
/// notifications and the plain game stats.
/// </summary>
public class RestTests : GameTest
{
    [Fact]
    public void TheGameSceneFadesInUnderTheSpinner()
    {
        // The native bindings record whether the spinner is showing.
        var bindings = (NativeBindings)Singleton<MultiplatformManager>.Instance.NativeBindings;
        GameScene.Build();

        PlayerLoop.Step(0.1f);
        // The spinner shows after one frame and is gone two frames later.
        Assert.True(bindings.SpinnerShown);

        PlayerLoop.Step(0.1f);
        PlayerLoop.Step(0.1f);
        Assert.False(bindings.SpinnerShown);
    }

    [Fact]
    public void ThePoolReusesReturnedObjectsAlsoOfPrefabsAddedLater()
    {
        var prefabs = new GameObject("Prefabs");
        // The parent is kept inactive, so the prefab itself never shows.
        prefabs.SetActive(false);
        var car = new GameObject("Car");
        car.transform.SetParent(prefabs.transform);
        var manager = new GameObject("GameObjects").AddComponent<GameObjectManager>();
        manager.AddAdditionalPrefab(car);

        // Names match regardless of case, so both CAR and car find Car.
        var first = manager.GetOrCreate("CAR");
        Assert.Equal("Car", first.name);
        manager.ReturnToStore(first);
        Assert.False(first.activeSelf);
        // A returned object is handed out again and reactivated.
        Assert.Same(first, manager.GetOrCreate("car"));
        Assert.True(first.activeSelf);
        // With the store empty, the pool creates a new object.
        Assert.NotSame(first, manager.GetOrCreate("car"));
        // An unknown name returns null and logs exactly one error.
        Assert.Null(manager.GetOrCreate("Boat"));
        Assert.Single(Debug.Errors);
    }

    [Fact]
    public void AStyleColoursAndSizesALabelAndItsShadow()
    {
        var label = new GameObject("Label");
        var text = label.AddComponent<Text>();
        var shadow = label.AddComponent<Shadow>();

        TextStyle.TabUnpressed.ApplyTo(text, shadow);

        Assert.Equal(new Color(1f, 1f, 1f, 1f), text.color);
        Assert.Equal(22, text.fontSize);
        // The shadow's alpha of 128/255 makes it about half opaque.
        Assert.Equal(new Color(0f, 0f, 0f, 128 / 255f), shadow.effectColor);
        Assert.Equal(new Vector2(0f, -2f), shadow.effectDistance);
    }

    [Fact]
    public void TheTutorialMaskSurroundsTheHighlightAndLetsTapsThroughWhenClickable()
    {
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        canvas.scaleFactor = 2f;
        var maskObject = new GameObject("TutorialMask");
        // The object is inactive while the view is added and then activated, so the view's setup
        // runs only once the canvas parent is already in place.
        maskObject.SetActive(false);
        maskObject.transform.SetParent(canvas.transform);
        var mask = maskObject.AddComponent<TutorialMaskView>();
        maskObject.SetActive(true);
        PlayerLoop.Step(0.1f);

        var images = maskObject.GetComponentsInChildren<Image>(true);
        Assert.Equal(new Vector2(Screen.width, Screen.height / 2f), images[0].rectTransform.sizeDelta);
        Assert.Equal(Screen.width / 2f, images[3].rectTransform.sizeDelta.x);

        // True makes the highlight clickable, so no image catches raycasts and taps pass through.
        mask.Show(new Rect(10, 20, 100, 50), Vector2.zero, Vector2.one, true);
        Assert.All(images, image => Assert.False(image.raycastTarget));
        var highlight = maskObject.GetComponentsInChildren<RectTransform>(true).Single(t => t.name == "_rectTransform");
        Assert.Equal(new Vector2(10, 20), highlight.anchoredPosition);
        Assert.Equal(new Vector2(100, 50), highlight.sizeDelta);

        mask.Hide();
        Assert.False(maskObject.activeSelf);
    }

    [Fact]
    public void TheNotifierSchedulesAndCancelsWithThePlugin()
    {
        // Used through the interface, the same way the game uses it.
        INotifier notifier = new AndroidNotifier();
        notifier.RegisterForNotifications();
        notifier.ScheduleNotification(new NativeNotification { Id = (int)NotificationId.DailyRewards, Seconds = 3600, Title = "title", Description = "text", BadgeCount = 1 });
        notifier.ScheduleNotification(new NativeNotification { Seconds = 60, Title = "later", Sound = "pling" });

        Assert.True(LocalNotificationScheduler.Registered);
        // The plug-in keeps the order of the calls; the second notification has no id, so it reads
        // as null.
        Assert.Equal(new int?[] { (int)NotificationId.DailyRewards, null }, LocalNotificationScheduler.Scheduled.Select(n => n.Id));
        Assert.Equal(3600, LocalNotificationScheduler.Scheduled[0].Seconds);
        Assert.Equal("pling", LocalNotificationScheduler.Scheduled[1].Sound);

        notifier.CancelAllNotifications();
        Assert.Empty(LocalNotificationScheduler.Scheduled);
        // Nothing was logged as an error during the whole exchange.
        Assert.Empty(Debug.Errors);
    }

    /// <summary>
    /// A bare subclass, used as a concrete GameStats component.
    /// </summary>
    private class Stats : LanvoRix.GameStats
    {
    }

    [Fact]
    public void PlainGameStatsAreKeptWithTheGame()
    {
        new GameObject("Stats").AddComponent<Stats>().SetValue("Visits", 3L);
        Storage.SaveAll();
        Restart();

        // A new component made after the restart reads the saved 3; the 0L default would show if
        // the value had been lost.
        Assert.Equal(3L, new GameObject("Stats").AddComponent<Stats>().GetValue("Visits", 0L));
    }
}
