/*
 * Holds at most one ContentParam for each exact runtime type. The params are added by the
 * constructor or by AddParam and read back by type through GetParam and HasParam.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct ContentParams
{
	private Dictionary<Type, ContentParam> _contentParams;

	public ContentParams(params ContentParam[] contentParams)
	{
		_contentParams = new Dictionary<Type, ContentParam>();

		for (int i = 0, max = contentParams.Length; i < max; i++)
		{
			AddParam(contentParams[i]);
		}
	}

	public T GetParam<T>() where T : ContentParam
	{
		ContentParam contentParam;

		// The lookup uses typeof(T), so asking for a base type does not find a stored subclass
		// instance.
		if (_contentParams.TryGetValue(typeof(T), out contentParam))
		{
			return (T)contentParam;
		}

		return null;
	}

	public void AddParam(ContentParam contentParam)
	{
		Type contentParamType = contentParam.GetType();

		// A second param of the same type is ignored with a warning, and the first one is kept.
		if (!_contentParams.ContainsKey(contentParamType))
		{
			_contentParams.Add(contentParamType, contentParam);
		}
		else
		{
			Debug.LogWarningFormat("Did not add ContentParam because one of Type {0} has already been added", contentParamType);
		}
	}

	public bool HasParam<T>() where T : ContentParam
	{
		return GetParam<T>() != null;
	}
}

public class ContentParam { }
