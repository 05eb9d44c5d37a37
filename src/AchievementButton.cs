/*
 * Shows or hides a mark on one achievement's button while that achievement has a level above zero
 * that has not been shown. Start gets the definition from the scene's achievement manager, sets
 * the mark without animation, then subscribes so later changes update it with animation.
 */
using LanvoRix;
using UnityEngine;

public class AchievementButton : MonoBehaviour
{

	public PELNEZAEnums.AchievementType Achievement;

	[SerializeField] private GameObject _mark;
	[SerializeField] private Tweening.Tweener _markTweener;

	private AchievementDefinition _definition;

	void Start ()
	{
		var manager = FindObjectOfType<PELNEZAAchievementManager>();
		_definition = manager[Achievement];
		manager.AchievementShownChanged += OnChanged;
		manager.AchievementLevelChanged += (achievement, oldLevel, newLevel) => OnChanged(achievement);
		SetMark(!_definition.Shown && _definition.Level > 0, false);
	}

	/// <summary>
	/// Marks a level reached that the player has not seen yet.
	/// </summary>
	public void SetMark (bool enabled, bool animated)
	{
		_mark.SetActive(enabled);
		if (enabled && animated)
			_markTweener.Play();
	}

	private void OnChanged(AchievementDefinition achievement)
	{
		// Handlers can receive other achievements, so only this button's definition updates the
		// mark.
		if (achievement == _definition)
			SetMark(!achievement.Shown && achievement.Level > 0, true);
	}
}
