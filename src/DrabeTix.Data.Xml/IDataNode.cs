using System.Xml;

namespace DrabeTix.Data.Xml {

	/// <summary>
	/// Base interface for all nodes of DataPool.
	/// </summary>
	public interface IDataNode {

		#region Basic properties

		/// <summary>
		/// Name of element. Corresponds to element tag name in underlying XML tree.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Value of element element. This is combination of (Text modulo class conversion + ":" + State)
		/// </summary>
		string Value { get; set; }

		/// <summary>
		/// Parent node of node.
		/// </summary>
		IDataNode ParentNode { get; }

		/// <summary>
		/// Child nodes of node.
		/// </summary>
		DataNodeCollection ChildNodes { get; }

		/// <summary>
		/// Attributes of node.
		/// </summary>
		/// <seealso cref="GetAttribute"/>
		NameValue[] Attributes { get; }

		/// <summary>
		/// Returns the attribute of this node with the given name
		/// </summary>
		string GetAttribute(string name);

		/// <summary>
		/// Set the attribute value of this node
		/// where the attribute has the given name.
		/// </summary>
		void SetAttribute(string name, string value);

		/// <summary>
		/// Returns true if the node has any attributes.
		/// </summary>
		bool HasAttributes {
			get;
		}

		/// <summary>
		/// Returns true if the node has an attribute with the given name.
		/// </summary>
		bool HasAttribute(string name);

		/// <summary>
		/// Remove the specified attribute from this element.
		/// </summary>
		void RemoveAttribute(string name);

		#endregion

		#region Implementational properties

		/// <summary>
		/// The string representation of node as it appears in XML document (without child elements).
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Returns pool storing this node.
		/// </summary>
		DataPool OwnerDataPool { get; }

		/// <summary>
		/// Returns underlying XmlNode object of node.
		/// </summary>
		XmlNode InnerXmlNode { get; }

		#endregion

		/// <summary>
		/// XPath query relative to this node, returning pool node wrappers.
		/// </summary>
		DataNodeCollection SelectNodes(string xpath);

		IDataNode SelectSingleNode(string xpath);

		#region public Rename()
		/// <summary>
		/// Renames this node.
		/// </summary>
		/// <param name="newName"> New tag name for node.</param>
		void Rename(string newName);
		#endregion

		/// <summary>
		/// Path of node in data tree.
		/// </summary>
		string FullPath { get; }

		/// <summary>
		/// Clone node.
		/// </summary>
		object Clone();

		/// <summary>
		/// Sequence helpers over the underlying XML child nodes.
		/// </summary>
		XmlNode GetSequencedXmlChildNode(string name);
		XmlNode ToSequence(XmlNode xmlNode);
	}//IDataNode

	/// <summary>
	/// State of values. Corresponds to rst-files.
	/// </summary>
	public enum DataState {
		/// <summary>
		/// The value is empty.
		/// </summary>
		Empty,

		/// <summary>
		/// A processing error has ocurred.
		/// </summary>
		Error,

		/// <summary>
		/// No state.
		/// </summary>
		None,

		/// <summary>
		/// The value is to be taken.
		/// </summary>
		Ok,

		/// <summary>
		/// The value has been rejected.
		/// </summary>
		Reject,

		/// <summary>
		/// No decition has been made wether or not the value should be taken over.
		/// </summary>
		Uncertain,

		/// <summary>
		/// The algorithm has not yet sent the result back to identification.
		/// </summary>
		Unconfirmed,

		/// <summary>
		/// Value confirmed.
		/// </summary>
		Confirmed,

		/// <summary>
		/// Normalization (CymeVio): the value was normalized.
		/// </summary>
		dsDone,

		/// <summary>
		/// Normalization (CymeVio): the value could not be normalized.
		/// </summary>
		dsDirty,

		/// <summary>
		/// A table row that nobody has confirmed yet (ZENRATOR.Table learns only the others).
		/// </summary>
		New,

		/// <summary>
		/// A table row that the table extraction found; it waits for a decision.
		/// </summary>
		Conflicting,

		/// <summary>
		/// The value was found and accepted (the classification passed its thresholds).
		/// </summary>
		Correct,

		/// <summary>
		/// The value was found but not accepted as it is (the classification was rejected).
		/// </summary>
		Modified,

		/// <summary>
		/// Field rules and normalization (DalmeVia.Common, InvoiceCENTER.Data): the value was not
		/// normalized yet, is valid, must not be empty, was changed by a rule, is suspicious, or
		/// belongs to another object.
		/// </summary>
		NotNormed, Valid, NotNull, Changed, Suspicious, ForeignObject,

		/// <summary>
		/// Invoice data (InvoiceCENTER.Data): how a value came about and how its check went.
		/// </summary>
		Known, Predefined, Checked, filled, AUTO, MANUAL, NormERR, Normalized, Edited,
		Unchanged, Absent, Warning, defaultValue, incollection, untested, DIRTY, ILLEGAL, UNKNOWN,

		/// <summary>
		/// The ART engine (155): a field or document that was read well, and one whose parts disagree.
		/// </summary>
		good, mixed,

		/// <summary>
		/// The ART engine (155): table rows of the learnt sample (<c>newSource</c>), rows with no state yet (<c>undefined</c>) and the other rows (<c>changelikeNewSource</c>).
		/// </summary>
		newSource, undefined, changelikeNewSource,

		/// <summary>
		/// The data viewer (099): a node without a state of its own (annotations).
		/// </summary>
		Orphan,

		/// <summary>
		/// The ART engine (155): a field added empty because the sample holds it and the extraction did not.
		/// </summary>
		Related,
		Clipped,
		Deleted,
		Manual,

		/// <summary>
		/// The ART engine (155): a document accepted or rejected in learning.
		/// </summary>
		StateAccepted, StateRejected,

		/// <summary>
		/// The ART engine (155): a document that no extraction was tried on, one of unknown class, and one extracted.
		/// </summary>
		Undone, Inactive, Done,

		/// <summary>
		/// The ART engine (155): the states of a document and its fields after voting over several samples.
		/// </summary>
		Failed, Okay, Questionable, Rejected,

		/// <summary>
		/// The line item matcher (079): a table cell filled from a purchase order line, offered as a closed suggestion.
		/// </summary>
		ClosedSuggestion,

		/// <summary>
		/// Invoice items (InvoiceCENTER, 147): states that the item table's interpretation gives its rows and cells.
		/// </summary>
		Recovered, Conflict, Unknown, Unreliable, Locked,

		/// <summary>
		/// The recognition module (049): a field read well, read empty, not read for an error, not on
		/// the page, or read with doubts; and a page that needs verification.
		/// </summary>
		ok, empty, malfunction, not_available, needs_verification,

		/// <summary>
		/// The ZENRATOR operators (004): a validated value that ZENRATOR learns from, and a value found
		/// on a page that its State attribute does not mark as correct.
		/// </summary>
		Verified, Invalid,

		/// <summary>
		/// The invoice parameters transformer (192): a value as the recognition read it.
		/// </summary>
		Ocr,
		/// <summary>
		/// The validation client (Lorvidex): a value the user approved, one its check failed, one still
		/// in its initial, original or proposed state, one missing, and one valid (mandatory or not).
		/// </summary>
		Approved, Erroneous, Default, defaultData, Original, Proposed, Missing, Success, SuccessMandatory,
		/// <summary>
		/// The validation client's table auto-completion: a row the user deleted, sent to learning as a negative sample.
		/// </summary>
		Delete,
		/// <summary>
		/// The extraction module's page documents (095's OcrPageDocumentCreator): a value the extraction
		/// found without being sure of it, and a table row that is a subheading or a text line.
		/// </summary>
		Extracted, Subheading
	}//state
}///namespace DrabeTix.Data.Xml
