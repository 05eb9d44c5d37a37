using LanvoRix;
using UnityEngine;

public class AchievementButton : MonoBehaviour
{

	/// <summary>
	/// Set in the Inspector to pick which achievement this button represents.
	/// </summary>
	public PELNEZAEnums.AchievementType Achievement;


	void Start ()
	{
	}

	public void SetMark (bool enabled, bool animated)
	{
	}
}
