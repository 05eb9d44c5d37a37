using System;
using System.Collections.Generic;
using System.Text;
using IXBERO.Cloud;
using UnityEngine;

namespace IXBERO.Cloud.Boomlagoon.JSON {
	internal static class JSONLogger {
		public static void Log(string str) {
			Debug.Log (str);
		}
		
		public static void Error(string str) {
			Debug.LogError (str);
		}
	}


/// <summary>
/// Represents a JSON Array in the form of an ArrayList.
/// </summary>
public class JSONArray : IEnumerable<JSONValue> {
	
	private readonly List<JSONValue> values = new List<JSONValue>();
	
	public JSONArray() {}
	
	/// <summary>
	/// Each element is wrapped in a new JSONValue, so replacing an element in one array leaves the
	/// other unchanged. A null array throws NullReferenceException.
	/// </summary>
	public JSONArray(JSONArray array) {
		values = new List<JSONValue>();
		foreach (JSONValue val in array.values) {
			values.Add(new JSONValue(val));
		}
	}
	
	/// <summary>
	/// Adds a JSONValue to the end of the JSONArray.
	/// </summary>
	/// <param name='value'>
	/// The JSONValue to add.
	/// </param>
	public void Add(JSONValue value) {
		values.Add (value);
	}
	
	/// <summary>
	/// Gets or sets the <see cref="IXBERO.Cloud.Boomlagoon.JSON.JSONArray"/> with the specified index.
	/// </summary>
	/// <param name='index'>
	/// The index of the JSONValue in the JSONArray.
	/// </param>
	public JSONValue this[int index] {
		get {
			// An out-of-range index throws ArgumentOutOfRangeException here, unlike Remove, which
			// only logs.
			return values[index];
		}
		set {
			values[index] = value;
		}
	}
	
	/// <summary>
	/// Gets the length of the JSONArray.
	/// </summary>
	/// <value>
	/// The length of the JSONArray.
	/// </value>
	public int Length {
		get {
			return values.Count;
		}
	}
	
	/// <summary>
	/// Converts the data of the JSONArray to its string representation.
	/// </summary>
	/// <returns>
	/// A representation of the JSONArray in string form.
	/// </returns>
	public override string ToString() {
		StringBuilder builder = new StringBuilder();
		builder.Append('[');
		foreach (JSONValue value in values) {
			builder.Append(value.ToString());
			builder.Append(',');
		}
		if (values.Count > 0) {
			// Drops the trailing comma. An empty array yields "[]".
			builder.Remove(builder.Length-1, 1);
		}
		builder.Append(']');
		return builder.ToString();
	}
	
	/// <summary>
	/// Returns an enumerator that iterates through the collection of JSONValues.
	/// </summary>
	/// <returns>
	/// A <see cref="IEnumerator"/> that can be used to iterate through the collection.
	/// </returns>
	public IEnumerator<JSONValue> GetEnumerator() {
		return values.GetEnumerator();
	}
	
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
		return values.GetEnumerator();
	}
	
	/// <summary>
	/// Parses the specified JSON string.
	/// </summary>
	/// <param name='jsonString'>
	/// The JSON containing the array of data.
	/// </param>
	public static JSONArray Parse(string jsonString) {
		// Parsed by wrapping the text in an object. Returns null when that wrapper fails to parse.
		JSONObject job = JSONObject.Parse("{ \"array\" :" + jsonString + "}");
		if (job == null) {
			return null;
		}
		
		JSONArray array = job.GetValue("array").Array;
		return array;
	}
	
	public void Clear() {
		values.Clear();
	}
	
	public void Remove(int index) {
		// An out-of-range index is logged and ignored, leaving the array unchanged.
		if (index < 0 || index >= values.Count) {
			JSONLogger.Error(string.Format("index out of range: {0} (Expected 0 <= index < {1})", index, values.Count));  
			return;
		}
		values.RemoveAt(index);
	}
	
	/// <summary>
	/// Neither operand is changed. lhs elements get new wrappers, but rhs elements are added as the
	/// same instances, so the result shares them with rhs.
	/// </summary>
	public static JSONArray operator +(JSONArray lhs, JSONArray rhs) {
		JSONArray result = new JSONArray(lhs);
		foreach (JSONValue value in rhs.values) {
			result.Add(value);
		}
		return result;
	}
}
}
