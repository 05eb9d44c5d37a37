/*
 * Holds game-wide settings in a singleton MonoBehaviour: fixed links and store identifiers, plus
 * decimal tuning values for land expansion payback, gold and cash land costs, and speedup pricing
 * that can be edited per instance in the inspector.
 */
using System;
using IXBERO.Core;
using UnityEngine;

[Serializable]
public sealed class PELNEZAGameConstants : SingletonMonobehaviour<PELNEZAGameConstants>
{
    public const string EvdaBexUrl = "http://publisher.example/";

    public const string TelegramUrl = "https://t.me/ExamplePublisher_Island";

    public const string FacebookUrl = "https://www.facebook.com/ExampleStudioCityGames/";

    public const string SSFacebookUrl = "http://www.facebook.com/ExampleStudioGames";

    public const string TwitterUrl = "https://twitter.com/ExampleStudio";

    public const string ObneVexUrl = "http://www.studio.example/";

    public const string TermsOfServiceUrl = "https://www.studio.example/terms-of-service/";

    public const string PrivacyPolicyUrl = "http://www.studio.example/privacy-policy/";

    public const string FaqUrl = "https://forums.studio.example/";

    /// <summary>
    /// Per the Dutch tooltip, this is the hours of income needed to save up for one full extra
    /// piece of land.
    /// </summary>
    [Tooltip("Aantal uur dat je geld moet verdienen om het bedrag van een volledig stuk extra land bij elkaar te sparen")]
    public decimal baseRoiExpansion = 0.75m;

    /// <summary>
    /// Added per extra piece acquired, starting land excluded; after two extra pieces the tooltip
    /// implies 0.75 + 2 × 0.22 = 1.19 hours.
    /// </summary>
    [Tooltip("Vermeerdering van 'Base Roi Expansion' voor elk stuk verkregen extra land. De stukken land die je aan het begin krijgt tellen niet mee.")]
    public decimal extraRoiExpansion = 0.22m;

    /// <summary>
    /// Per the tooltip, income below this floor is set to the floor instead of being scaled to the
    /// remaining buildable space.
    /// </summary>
    [Tooltip(
        "De ondergrens van het inkomen per uur voor het aanpassen van het inkomen aan de nog beschikbare direct bebouwbare ruimte op je eiland. Is je inkomen onder deze grens, wordt het niet aangepast en gelijk gesteld aan dit minimum. Is je inkomen boven deze grens, wordt het wel aangepast.")]
    public decimal minProfitPerHourForCashCost = 100000m;

    [Tooltip("De standaard goudprijs voor het kopen van een volledig stuk land")]
    public decimal baseGoldCost = 25m;

    /// <summary>
    /// Per its tooltip, after two extra pieces a full piece costs 25 + 2 × 5 = 35 gold.
    /// </summary>
    [Tooltip("Vermeerdering van 'Base Gold Cost' voor elk stuk verkregen extra land. De stukken land die je aan het begin krijgt tellen niet mee.")]
    public decimal extraGoldCost = 5m;

    [Tooltip("Factor to translate gold cost to cash cost.")]
    public decimal goldToCashFactor = 25000m;
    [Tooltip("Minimum cash cost for speeding up.")]
    public decimal minimumSpeedupCostCash = 750m;
    [Tooltip("")]
    public decimal speedupCashCostFactor = 10m;

    [Tooltip("")]
    public decimal factorForSpeedupCostCash = 1m;

    public string UpdateUrl { get { return "https://play.google.com/store/apps/details?id=com.examplestudio.islandcitygame"; } }

    public string AppIdentifier { get { return "com.examplestudio.islandcitygame"; } }

    public static readonly DateTime UnixOriginTimestamp = new DateTime(1970, 01, 01, 0, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// These are separate from minimumSpeedupCostCash and speedupCashCostFactor, so editing the
    /// inspector values does not change them.
    /// </summary>
    public static int MINIMUM_SPEEDUP_COST_CASH = 750;
    public static int SPEEDUP_COST_CASH_FACTOR = 10;
}
