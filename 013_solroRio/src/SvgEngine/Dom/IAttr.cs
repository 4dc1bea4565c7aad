/*
 * Declares DOM-shaped interfaces over System.Xml. INode lists navigation, editing and namespace
 * members whose names and System.Xml types match the public members of XmlNode. IAttr and IElement
 * add XmlAttribute-style and XmlElement-style members on top of INode and l. IDocument supplies
 * lookup and creation methods that return l, j and other single-letter types, and INodeList gives
 * ulong-indexed access. DomErrorCode numbers failures from 1 to 14, with None as 0.
 */
using System.Xml;

namespace SvgEngine.Dom
{
	/// <summary>
	/// OwnerElement and Specified match the properties of XmlAttribute by name and type.
	/// </summary>
	public interface IAttr : l, INode
	{
		XmlElement OwnerElement { get; }
		bool Specified { get; }
	}

	/// <summary>
	/// CreateElementNS and CreateElement both take a namespace and a qualified name, yet they
	/// return different types, n and j.
	/// </summary>
	public interface IDocument : l, INode
	{
		[System.Runtime.CompilerServices.SpecialName]
		g Implementation();
		[System.Runtime.CompilerServices.SpecialName]
		i DocType();
		[System.Runtime.CompilerServices.SpecialName]
		j RootElement();
		j GetElementById(string elementId);
		f CreateDocumentFragment();
		o CreateCDataSection(string data);
		d CreateTextNode(string data);
		b CreateComment(string data);
		n CreateElementNS(string namespaceUri, string qualifiedName);
		IAttr CreateAttribute(string name);
		k GetElementsByTagName(string tagName);
		INodeList CreateProcessingInstruction(string target);
		l ImportNode(l importedNode, bool deep);
		j CreateElement(string namespaceUri, string qualifiedName);
		IAttr CreateAttributeNS(string namespaceUri, string qualifiedName);
		INodeList GetElementsByTagNameNS(string namespaceUri, string localName);
		j GetElementByName(string name);
	}

	/// <summary>
	/// The index and Length are ulong, so a negative position cannot be passed.
	/// </summary>
	[System.Reflection.DefaultMember("Item")]
	public interface INodeList
	{
		[System.Runtime.CompilerServices.SpecialName]
		l GetItemAt(ulong index);
		[System.Runtime.CompilerServices.SpecialName]
		ulong Length();
	}

	/// <summary>
	/// The namespace overloads take the local or qualified name first and the namespace second. The
	/// namespaced SetAttribute returns a string, while the one-name form returns nothing.
	/// </summary>
	public interface IElement : l, INode
	{
		bool HasAttributes { get; }
		string GetAttribute(string name);
		void SetAttribute(string name, string value);
		void RemoveAttribute(string name);
		XmlAttribute GetAttributeNode(string name);
		XmlAttribute SetAttributeNode(XmlAttribute newAttr);
		XmlAttribute RemoveAttributeNode(XmlAttribute oldAttr);
		XmlNodeList GetElementsByTagName(string name);
		string GetAttribute(string localName, string namespaceURI);
		string SetAttribute(string qualifiedName, string namespaceURI, string value);
		void RemoveAttribute(string localName, string namespaceURI);
		XmlAttribute GetAttributeNode(string localName, string namespaceURI);
		XmlNodeList GetElementsByTagName(string localName, string namespaceURI);
		bool HasAttribute(string name);
		bool HasAttribute(string localName, string namespaceURI);
	}

	/// <summary>
	/// A class derived from XmlNode that also lists INode satisfies every member here through its
	/// inherited public members, since each name, type and signature matches XmlNode.
	/// </summary>
	public interface INode
	{
		string Name { get; }
		string Value { get; set; }
		XmlNodeType NodeType { get; }
		XmlNode ParentNode { get; }
		XmlNodeList ChildNodes { get; }
		XmlNode FirstChild { get; }
		XmlNode LastChild { get; }
		XmlNode PreviousSibling { get; }
		XmlNode NextSibling { get; }
		XmlAttributeCollection Attributes { get; }
		XmlDocument OwnerDocument { get; }
		bool HasChildNodes { get; }
		string NamespaceURI { get; }
		string Prefix { get; set; }
		string LocalName { get; }
		XmlNode InsertBefore(XmlNode newChild, XmlNode refChild);
		XmlNode ReplaceChild(XmlNode newChild, XmlNode oldChild);
		XmlNode RemoveChild(XmlNode oldChild);
		XmlNode AppendChild(XmlNode newChild);
		XmlNode CloneNode(bool deep);
		void Normalize();
		bool Supports(string feature, string version);
	}

	public enum DomErrorCode
	{
		None = 0,
		IndexSize = 1,
		DomStringSize = 2,
		HierarchyRequest = 3,
		WrongDocument = 4,
		InvalidCharacter = 5,
		NoDataAllowed = 6,
		NoModificationAllowed = 7,
		NotFound = 8,
		NotSupported = 9,
		InUseAttribute = 10,
		InvalidState = 11,
		Syntax = 12,
		InvalidModification = 13,
		Namespace = 14,
	}
}
