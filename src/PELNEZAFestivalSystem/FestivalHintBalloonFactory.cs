/*
 * Decides when festival hint balloons may appear and creates them with a random hint key from the
 * current phase's hint activity.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    public class FestivalHintBalloonFactory : BalloonFactory
    {
        public FestivalHintBalloonFactory() {}

        /// <summary>
        /// Restores the base factory state from saved storage.
        /// </summary>
        public FestivalHintBalloonFactory(StorageDictionary storage)
            : base(storage)
        {
        }

        /// <summary>
        /// There is no fixed cooldown after collect; the wait comes from the phase's interval in
        /// CanProduce.
        /// </summary>
        public override int CoolDownAfterCollectInMinutes {get { return 0; } }

        public override int CoolDownAfterShowInMinutes {get { return 2; } }

        public override bool CanProduce()
        {
            // Production needs the base checks, an available manager, an active festival, a hint
            // activity in the current phase, and that activity's interval to have passed since the
            // last collect. With 600 seconds, a balloon collected at time T allows another only
            // after T plus 600 seconds.
            if (!base.CanProduce() || !IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.IsAvailable)
            {
                return false;
            }

            var festivalManager = IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.Instance;
            if (!festivalManager.IsFestivalActive)
            {
                return false;
            }

            var festival = festivalManager.FestivalDirector.CurrentFestival;
            var hintBalloons = festival.CurrentPhase.GetFirstActivity<FestivalHintBalloons>();
            if (hintBalloons == null)
            {
                return false;
            }

            return DateTimeWrapper.UtcNow > LastCollectedTimestamp.AddSeconds(hintBalloons.Props.NextEventHintBalloonIntervalInSeconds);
        }

        protected override Balloon CreateBalloonInstance()
        {
            // The key stays empty when the phase has no hint activity.
            var localizationKey = string.Empty;
            var currentPhase = IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.Instance.FestivalDirector.CurrentFestival.CurrentPhase;
            var hintBalloons = currentPhase.GetFirstActivity<FestivalHintBalloons>();
            if (hintBalloons != null)
            {
                localizationKey = hintBalloons.Props.BalloonHintLocalizationKeys.PickRandom();
            }

            return new FestivalHintBalloon(localizationKey);
        }
    }
}
