/*
 * Enumerations for AdColony ad zones, screen orientation, targeting metadata and in-app purchase
 * engagement, each numbering its members from 0 in declaration order.
 */
using System;

namespace AdColony
{
	public enum AdZoneType
	{
		AdColonyZoneTypeInterstitial,
		AdColonyZoneTypeBanner,
		AdColonyZoneTypeNative
	}

	public enum AdOrientationType
	{
		AdColonyOrientationPortrait,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll
	}

	/// <summary>
	/// Unknown is 0, so a default-initialized gender value reads as Unknown.
	/// </summary>
	public enum AdMetadataGenderType
	{
		Unknown,
		Male,
		Female
	}

	public enum AdMetadataMaritalStatusType
	{
		Unknown,
		Single,
		Married
	}

	public enum AdMetadataEducationLevelType
	{
		Unknown,
		GradeSchool,
		SomeHighSchool,
		HighSchool,
		SomeCollege,
		AssociateDegree,
		BachelorDegree,
		GraduateDegree
	}

	public enum AdsIAPEngagementType
	{
		AdColonyIAPEngagementEndCard,
		AdColonyIAPEngagementOverlay
	}
}
