/*
 * Serializable base type that pairs a name with a vector of any type; subclasses must implement
 * SnapVector, which takes an integer precision.
 */
using System;
using UnityEngine;

namespace Splines
{
	[Serializable]
	public abstract class NamedVector<TVector>
	{
		[SerializeField] private string _name;
		[SerializeField] private TVector _vector;


		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public TVector Vector
		{
			get { return _vector; }
			set { _vector = value; }
		}


		public abstract void SnapVector(int snapPrecision);
	}
}
