/*
 * Sets a hint balloon's label from the balloon's localization key; the cast in Init throws for any
 * other balloon type.
 */
using PELNEZAFestivalSystem;
using UnityEngine;
using PELNEZA;
using PELNEZA.Translation;

public class FestivalHintBalloonView : BalloonView
{
	[SerializeField] private LocalizedText _text;

	public override void Init(Balloon balloon)
	{
		base.Init(balloon);

		var festivalBalloon = (FestivalHintBalloon) balloon;
		_text.LocalizedString = Localization.Key(festivalBalloon.LocalizationKey);
	}
}
