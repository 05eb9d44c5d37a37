using LanvoRix;
using UnityEngine;

namespace IXBERO.Promo
{
	/// <summary>
	/// Another game shown in the cross-promotion: its banner and its store page.
	/// </summary>
	public class QuanoTroGame
	{
		public string AppId { get; set; }
		public Texture2D BannerImage { get; set; }

		public void OpenInAppStore()
		{
			Singleton<MultiplatformManager>.Instance.NativeBindings.OpenStorePage(AppId);
		}
	}
}
