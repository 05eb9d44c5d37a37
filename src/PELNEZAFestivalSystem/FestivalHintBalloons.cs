/*
 * Wraps hint-balloon properties as a festival activity with no state beyond the base class; both
 * constructors only store the properties for callers to read through Props.
 */
namespace PELNEZAFestivalSystem {
	public class FestivalHintBalloons : FestivalActivity {

		public const string RemainingBalloonRewardsKey = "RemainingBalloonRewards";

		public FestivalHintBalloons( FestivalHintBalloonsProperties festivalBalloonsProperties) : base(festivalBalloonsProperties) {
			Props = festivalBalloonsProperties;
		}

		public FestivalHintBalloons(PELNEZA.StorageDictionary storage, FestivalHintBalloonsProperties festivalBalloonsProperties) : base(storage, festivalBalloonsProperties) {
			Props = festivalBalloonsProperties;
		}

		public override FestivalActivityType Type => FestivalActivityType.HintBalloons;

		public FestivalHintBalloonsProperties Props { get; private set; }
	}
}
