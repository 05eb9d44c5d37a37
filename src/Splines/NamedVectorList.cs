/*
 * Extends VectorList so that each element is a NamedVector container, which lets vectors be read
 * and written by index or by name. Name lookups pass a predicate on the container's Name to
 * GetVectorContainer.
 */
using UnityEngine;

namespace Splines
{
	public abstract class NamedVectorList<TVectorContainer, TVector> : VectorList<TVectorContainer, TVector> where TVectorContainer : NamedVector<TVector>
	{
		public override TVector GetVector(int index)
		{
			return GetVectorContainer(index).Vector;
		}

		public TVector GetVector (string name)
		{
			TVectorContainer container = GetVectorContainer(_container => _container.Name == name);
            if (container == null)
            {
                // An unknown name returns default(TVector) and does not throw, so a missing name
                // looks the same as a stored default; VectorExists can tell them apart.
                return default(TVector);
            }
			return container.Vector;
		}
		public string GetVectorName(int index)
		{
			return GetVectorContainer(index).Name;
		}


		public override void SetVector (int index, TVector vector)
		{
			TVectorContainer container = GetVectorContainer(index);
			container.Vector = vector;
		}

		public void SetVector(int index, string name, TVector vector)
		{
			TVectorContainer container = GetVectorContainer(index);
			// Renames the container in place; duplicate names are not rejected.
			container.Name = name;
			container.Vector = vector;
		}

		public void SetVector(string name, TVector vector)
		{
			TVectorContainer container = GetVectorContainer(_container => _container.Name == name);
			if(container == null)
			{
				// A missing name only logs an error; no new entry is added.
				Debug.LogErrorFormat("Named Vector '{0}' does not exist.", name);
				return;
			}
			
			container.Vector = vector;
		}

		public bool VectorExists(string name)
		{
			return GetVectorContainer(_container => _container.Name == name) != null;
		}
	}

	/// <summary>
	/// Shorthand for lists whose stored element is itself the vector type.
	/// </summary>
	public abstract class VectorList<TVectorAndContainer> : VectorList<TVectorAndContainer, TVectorAndContainer>
	{

	}
}
