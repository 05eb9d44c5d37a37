/*
 * Shows an advisor speech balloon only when the advisor's current advice differs from the advice
 * last opened through the icon.
 */
using System;
using IXBERO.Core;

[Serializable]
public class AdvisorBalloon : Balloon
{
    private PELNEZAEnums.AdviceType? _lastAdviceType;

    public override PELNEZAEnums.SpeechBalloonType MissionType => PELNEZAEnums.SpeechBalloonType.Advisor;
    public override bool IsAvailable
    {
        get
        {
            if (!base.IsAvailable)
            {
                return false;
            }

            // Refreshes the advice before comparing. Until the first click _lastAdviceType is
            // null, so any non-null advice makes the balloon available.
            SingletonMonobehaviour<PELNEZACityAdvisor>.Instance.UpdateAdvise();

            return SingletonMonobehaviour<PELNEZACityAdvisor>.Instance.AdviceType != _lastAdviceType;
        }
    }

    public override void OnIconClicked(BalloonView balloonView)
    {
        base.OnIconClicked(balloonView);

        SingletonMonobehaviour<PELNEZACityAdvisor>.Instance.Show();
        // Recording the shown type keeps IsAvailable false until the advisor produces different
        // advice.
        _lastAdviceType = SingletonMonobehaviour<PELNEZACityAdvisor>.Instance.AdviceType;
    }
}
