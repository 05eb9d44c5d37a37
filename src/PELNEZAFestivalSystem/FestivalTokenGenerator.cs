/*
 * Wraps token-generator properties as a festival activity with no extra state; new and restored
 * instances differ only in the base constructor they call, and both expose the properties through
 * Props.
 */
using System;
using UnityEngine;

namespace PELNEZAFestivalSystem {
	public class FestivalTokenGenerator : FestivalActivity {

		public FestivalTokenGenerator(FestivalTokenGeneratorProperties festivalTokenGeneratorProperties) : base(festivalTokenGeneratorProperties) {
			Props = festivalTokenGeneratorProperties;
		}

		public FestivalTokenGenerator(PELNEZA.StorageDictionary storage, FestivalTokenGeneratorProperties festivalTokenGeneratorProperties) : base(storage, festivalTokenGeneratorProperties) {
			Props = festivalTokenGeneratorProperties;
		}

		public override FestivalActivityType Type => FestivalActivityType.TokenGenerator;

		public FestivalTokenGeneratorProperties Props { get; private set; }
	}
}
