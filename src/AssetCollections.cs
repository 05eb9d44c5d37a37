/*
 * Asset lookups by key, one collection per kind: UI sprites and materials by their enums, flag
 * sprites by string, island icons by Island. Each collection passes its own type to the generic
 * base. Each nested empty class gives that base's dictionary a concrete, [Serializable] type.
 */
using System;
using PELNEZA;
using PELNEZAEnums;
using UnityEngine;

public sealed class UISpriteAssetCollection : DictionaryAssetCollection<UISpriteAssetCollection.UISprites, UISpriteType, Sprite, UISpriteAssetCollection>
{
    [Serializable]
    public class UISprites : SerializableDictionary { }
}

public sealed class MaterialAssetCollection : DictionaryAssetCollection<MaterialAssetCollection.Materials, MaterialType, Material, MaterialAssetCollection>
{
    [Serializable]
    public class Materials : SerializableDictionary { }
}

/// <summary>
/// The flag of each culture, by the culture's first name.
/// </summary>
public sealed class FlagSpriteAssetCollection : DictionaryAssetCollection<FlagSpriteAssetCollection.FlagSprites, string, Sprite, FlagSpriteAssetCollection>
{
    [Serializable]
    public class FlagSprites : SerializableDictionary { }
}

/// <summary>
/// The icon of each island, keyed by the Island enum.
/// </summary>
public sealed class IslandIconAssetCollection : DictionaryAssetCollection<IslandIconAssetCollection.IslandIcons, Island, Sprite, IslandIconAssetCollection>
{
    [Serializable]
    public class IslandIcons : SerializableDictionary { }
}
