using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// Exposes a custom native ad's template id and its assets by key, and records clicks and
	/// impressions.
	/// </summary>
	public interface ICustomNativeTemplateClient
	{
		string GetTemplateId();
		byte[] GetImageByteArray(string key);
		List<string> GetAvailableAssetNames();
		string GetText(string key);
		void PerformClick(string assetName);
		void RecordImpression();
	}
}
