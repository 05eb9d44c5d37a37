/*
 * Asset collection that maps surface types to sprites through a serializable dictionary subclass
 * the inspector can store.
 */
using System;
using UnityEngine;
using PELNEZA;


public sealed class SurfaceSpriteGrayAssetCollection : DictionaryAssetCollection<SurfaceSpriteGrayAssetCollection.SurfaceSpriteGray, PELNEZAEnums.SurfaceType, Sprite, SurfaceSpriteGrayAssetCollection>
{
	[Serializable]
	public class SurfaceSpriteGray : SerializableDictionary { }
}
