/*
 * Top-level settings for one festival: its string reference, start and expiry dates, the start
 * phase that roots the phase tree, the wallet's starting amount and related currency settings, a
 * success reward building, and pre-festival notifications. Through IHaveFestivalNotifications it
 * exposes those notifications, timed from StartDate by
 * FestivalNotificationProperties.CreateNotifications.
 */
using System;

using PELNEZA;

using MiniJSON;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festival", false)]
    public class FestivalProperties : BaseProperties, IHaveFestivalNotifications
    {
        private const string StringReferenceKey = "stringReference";
        private const string StartDateKey = "startDate";
        private const string ExpireDateKey = "expireDate";
        private const string StartPhaseKey = "startPhase";
        private const string InitialWalletCurrencyKey = "initialWalletCurrency";
        private const string WalletCapIncreaseGoldCostKey = "walletCapIncreaseGoldCost";
        private const string SuccessRewardBuildingNameKey = "successRewardBuildingName";
        private const string WalletLeftOversToCashRewardRatioKey = "walletLeftOversToCashRewardRatio";
        private const string PreFestivalNotificationsKey = "preFestivalNotifications";

        public FestivalProperties(Properties properties, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            StringReference = GetProperty<string>(StringReferenceKey, string.Empty, false);
            // Both dates fall back to DateTime.MinValue.
            StartDate = GetProperty<DateTime>(StartDateKey, DateTime.MinValue, false);
            ExpireDate = GetProperty<DateTime>(ExpireDateKey, DateTime.MinValue, false);
            // The phase tree hangs from this required start phase, and
            // FestivalPhaseProperties.CollectChildren walks down from it.
            StartPhase = GetProperties<FestivalPhaseProperties>(StartPhaseKey, properties, false);
            // These currency settings fall back to fresh empty FestivalCurrencies objects rather
            // than null.
            InitialWalletCurrency = GetProperty<FestivalCurrencies>(InitialWalletCurrencyKey, new FestivalCurrencies(), false);
            WalletCapIncreaseGoldCost = GetProperty<FestivalCurrencies>(WalletCapIncreaseGoldCostKey, new FestivalCurrencies(), false);
            SuccessRewardBuildingName = GetProperty<string>(SuccessRewardBuildingNameKey, string.Empty, false);
            WalletLeftOversToCashRewardRatio = GetProperty<FestivalCurrencies>(WalletLeftOversToCashRewardRatioKey, new FestivalCurrencies(), false);
            // The one optional key in this class, paired with RequiredKey = false on its property.
            PreFestivalNotifications = GetPropertiesList<FestivalNotificationProperties>(PreFestivalNotificationsKey, properties, true);
        }

        [BalanceProperty(StringReferenceKey)]
        public string StringReference { get; private set; }
        [BalanceProperty(StartDateKey)]
        public DateTime StartDate { get; private set; }
        [BalanceProperty(ExpireDateKey)]
        public DateTime ExpireDate { get; private set; }
        [BalanceProperty(StartPhaseKey)]
        public FestivalPhaseProperties StartPhase { get; private set; }
        [BalanceProperty(InitialWalletCurrencyKey)]
        public FestivalCurrencies InitialWalletCurrency { get; private set; }
        [BalanceProperty(WalletCapIncreaseGoldCostKey)]
        public FestivalCurrencies WalletCapIncreaseGoldCost { get; private set; }
        [BalanceProperty(SuccessRewardBuildingNameKey)]
        public string SuccessRewardBuildingName { get; private set; }
        [BalanceProperty(WalletLeftOversToCashRewardRatioKey)]
        public FestivalCurrencies WalletLeftOversToCashRewardRatio { get; private set; }
        [BalanceProperty(PreFestivalNotificationsKey, RequiredKey = false)]
        public FestivalNotificationProperties[] PreFestivalNotifications { get; private set; }

        /// <summary>
        /// The pre-festival notifications, counted from the start date.
        /// </summary>
        public IFestivalNotification[] GetNotifications<TTranslationArg>(CreateFestivalNotification createFestivalNotification, ILocalizer<TTranslationArg> localizer)
        {
            // StartDate is the reference point, so with ElapsedSeconds 7200 and the clock 3600
            // seconds before StartDate, a notification is due in 10800 seconds.
            return FestivalNotificationProperties.CreateNotifications(PreFestivalNotifications, StartDate, createFestivalNotification, localizer);
        }
    }
}
