/*
 * Element node of an XML tree, holding its name in value plus its parent, child list and attribute
 * list. Constructors link the new element into its parent's children as they create it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable()]
public class XMLElement : IXMLNode {
	
	protected string valueString;
	protected IXMLNode parentNode;
	protected List<IXMLNode> childList;
	protected List<XMLAttribute> attributeList;
	
	// Node Constructors - Attributes list and/or Children list can be empty
	public XMLElement(string name, IXMLNode parent, List<IXMLNode> children, List<XMLAttribute> attributes) {
		valueString = name;
		parentNode = parent;
		// The caller's list is stored by reference, so later changes to it show in Children.
		childList = children;
		attributeList = attributes;
		// The parent's Children list must be non-null, or adding to it throws.
		if (parent != null)
			parent.Children.Add(this);
	}
	public XMLElement(string name, IXMLNode parent, List<IXMLNode> children) {
		valueString = name;
		parentNode = parent;
		childList = children;
		attributeList = new List<XMLAttribute>();
		if (parent != null)
			parent.Children.Add(this);
	}
	public XMLElement(string name, IXMLNode parent) {
		valueString = name;
		parentNode = parent;
		childList = new List<IXMLNode>();
		attributeList = new List<XMLAttribute>();
		if (parent != null)
			parent.Children.Add(this);
	}
	
	public string value {
		get {return valueString;}
		set {valueString = value;}
	} 
	
	public XMLNodeType type {
		get {return XMLNodeType.Element;}
	}
	
	/// <summary>
	/// Read-only; reassigning Children or moving nodes elsewhere does not update the children's
	/// stored parents.
	/// </summary>
	public IXMLNode Parent {
		get {return parentNode;}
	}
	
	public List<IXMLNode> Children {
		get {return childList;}
		set {childList = value;}
	}
	
	public List<XMLAttribute> Attributes {
		get {return attributeList;}
		set {attributeList = value;}
	}
}
