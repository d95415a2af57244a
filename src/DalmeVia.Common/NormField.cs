/*
 * Builds a normalization field from an XML definition and writes it back out as XML. The
 * constructor takes the field names from the name and alias entries two levels above the given
 * node. It reads the step name, description and locked flag, and turns each non-comment child into
 * a NormStep: text-only children become status-text steps, and the others become attribute
 * dictionaries, with any embedded Translation table copied into its own XmlDocument. ResultNode
 * reverses this by building the step markup as a string and repairing characters the XML parser
 * rejects. It then reinserts TransChars steps at their positions and appends status-text steps
 * last. Clone copies the names and steps, and Dispose clears the references so that most members
 * no longer work afterwards.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DrabeTix.Diagnostics;

namespace DalmeVia.Common
{
    public class NormField
    {
        #region Fields ////////////////////////////////////////////////////////
        /// <summary>
        /// Ordered and kept unique by the constructor and Add; index 0 is the primary name used by
        /// ResultNode and by Equals, so insertion order matters.
        /// </summary>
        List<string> fieldNames = new List<string>();
        #endregion Fields /////////////////////////////////////////////////////

        #region Constructor ///////////////////////////////////////////////////

	    /// <summary>
        /// Erstellt ein leeres NormField
        /// </summary>
        public NormField()
        { 
        }


        /// <summary>
	    /// Erstellt ein neues NormField aus dem XmlNode
	    /// </summary>
	    /// <param name="fNode"></param>
        public NormField(XmlNode fNode)
	    {
	    	// Stored before parsing; ResultNode later points it at the element it generates.
	    	this.FieldNode = fNode;
	    	this.fieldNames.Clear();
	    	this.NormSteps.Clear();

	    	// Names and aliases sit on the grandparent, which matches the
	    	// component/setting/NormField layout that ResultNode writes, so fNode must have a
	    	// parent that itself has a parent.
	    	XmlNode niNode = FieldNode.ParentNode.ParentNode;

            // Der erste Feldname ist ungleich alias, wird auch bei Normierungsschritten, die sich nur auf 1 Feld beziehen
            // auftauchen und muss am Anfang der fieldname-Liste stehen
            if ((niNode.Attributes["name"] != null) && (niNode.Attributes["name"].Value.Length > 0))
            {
                this.fieldNames.Add(niNode.Attributes["name"].Value);                
            }

            // ResultNode also writes the primary name as an alias, so the Contains check stops a
            // re-read node from listing that name twice.
            foreach (XmlNode fnd in niNode.SelectNodes("./alias"))
            {
                if (!this.fieldNames.Contains(fnd.Attributes["name"].Value))
                {
                    this.fieldNames.Add(fnd.Attributes["name"].Value);
                }
            }


	    	// The name attribute is required; without it this line throws a
	    	// NullReferenceException.
	    	this.StepName = fNode.Attributes["name"].Value;
	    	XmlAttribute xa = fNode.Attributes["description"];
	    	
	    	if (xa != null)
            {
                this.Description = xa.Value;
            }
	    	else 
	    	{
			    // This fallback requires the grandparent's name attribute to exist, although the
			    // check above allowed it to be missing.
			    this.Description = niNode.Attributes["name"].Value.ToString();
	    	}

	    	xa = fNode.Attributes["locked"];
	    	
	    	if (xa != null)
	    	{
	    		// Boolean.Parse accepts "true" or "false" in any case and throws FormatException
	    		// for other text; without the attribute Ronly stays false.
	    		this.Ronly = Boolean.Parse(xa.Value);
	    	}

            foreach (XmlNode nd in fNode.ChildNodes)
            {
                if (nd.Name == "#comment")
                {
                    continue;
                }
                var parameter = "";
                // For example, an element with no attributes and text "abc" becomes a status-text
                // step with parameter "abc", while an element with no attributes and no text falls
                // through to an empty dictionary.
                if (nd.Attributes.Count == 0 && nd.InnerText.Length > 0)
                {
                    parameter = nd.InnerText;
                    NormStep ns = new NormStep(nd.Name, parameter) { Statustext = true };
                    this.NormSteps.Add(ns);
                }
                else
                {
                    Dictionary<string, string> dict = new Dictionary<string, string>();

                    foreach (XmlAttribute xa2 in nd.Attributes)
                    {
                        dict.Add(xa2.Name, xa2.Value);
                    }
                    var ns = new NormStep(nd.Name, dict);
                    // handling for database lookup where the translation table is provided as a node of name "Translation"
                    // this node is selected and a new XmlDocument is constructed containing a root node element, so that we get an XmlDocument formatted the same way as
                    // those loaded from *.renrelor files via XmlDocument.Load(...)
                    var xmlNodeHoldingTranslationTable = nd.SelectSingleNode("Translation");
                    if (xmlNodeHoldingTranslationTable != null)
                    {
                        var tableAsXmlDocument = new XmlDocument();
                        var importedNode = tableAsXmlDocument.ImportNode(xmlNodeHoldingTranslationTable, true);
                        var xmlDeclaration = tableAsXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                        var documentElement = tableAsXmlDocument.DocumentElement;
                        // The new document has no DocumentElement yet, so the reference is null
                        // and the declaration is appended as the first child, before the imported
                        // Translation root.
                        tableAsXmlDocument.InsertBefore(xmlDeclaration, documentElement);
                        tableAsXmlDocument.AppendChild(importedNode);
                        ns.TranslationTable = tableAsXmlDocument;
                    }
                    this.NormSteps.Add(ns);
                }
            }
	    }
        #endregion

        #region Properties ////////////////////////////////////////////////////

        public string StepName { get; set; }


        /// <summary>
        /// Derived from the StepName prefix: "ValidationX" gives Validation, "ExpSAPX" gives
        /// ExpSAP, and any other name gives Display.
        /// </summary>
        public NormActionPoint ActionPoint
        {
            get
            {
                NormActionPoint result = NormActionPoint.Display;

                if (this.StepName.StartsWith("Validation"))
                {
                    result = NormActionPoint.Validation;
                }
                else if (StepName.StartsWith("ExpSAP"))
                {
                    result = NormActionPoint.ExpSAP;
	               }
	               return result;
            }
        }

        /// <summary>
        /// Definition der Reihenfolge für das ComandLog und zur Sortierung der Felder im NormFields
        /// </summary>
        public int Index { get; set; }     
     
        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gleiches Normierungsfeld gefunden?
        /// </summary>
        public bool Equals(NormField nf)
        {
            // This overload takes a NormField and does not override object.Equals, so collections
            // that use default equality do not call it.
            bool b = this.Description == nf.Description;
                        
            // For CheckColumnSum fields the description alone is not enough: both must have the
            // same number of names and the same primary name, so [A,B] equals [A,C] but [A] does
            // not equal [A,B], and a field with no names never matches.
            if (b && this.Description.Contains("CheckColumnSum"))
            {
                if (this.FieldNames.Any() && this.FieldNames.Length == nf.FieldNames.Length)
                {
                    b = this.FieldNames[0] == nf.FieldNames[0];
                }
                else
                {
                    b = false;
                }
            }

            return b;
        }

        public bool Contains(string fName)
        {
            return fieldNames.Contains(fName);
        }
         
        /// <summary>
        /// Returns false and changes nothing when the name is already present, which keeps the list
        /// unique; it does not check for empty names.
        /// </summary>
        public bool Add(string fName)
        { 
            if (fieldNames.Contains(fName)) 
            {
                return false;
            }
            fieldNames.Add(fName);
            return true;
        }

        public void Remove(string fName) 
        {
            fieldNames.Remove(fName);
        }

        /// <summary>
        /// Strips every colon before removing the name, so "A:" removes "A".
        /// </summary>
        public void delete(string fName)
        {
            fieldNames.Remove(fName.Replace(":", ""));
        }

        // Liste der Normierungsschritte in diesem Feld
        public List<NormStep> NormSteps { get; private set; } = new List<NormStep>();

        /// <summary>
        /// Returns a copy, so changes to the array do not reach the field.
        /// </summary>
        public string[] FieldNames
        {
            get
            {
                return fieldNames.ToArray();
            }
        }

        public bool ContainsFieldName(string fName)
        {
            return fieldNames.Contains(fName);
        }

        public void ClearFieldNames()
        {
            fieldNames.Clear();
        }

        public int FieldCount
        {
            get
            {
                return fieldNames.Count; 
            }
        }


        /// <summary>
        /// ReadOnly?
        /// </summary>
        public bool Ronly { get; set; }

        public bool CurrencySet { get; set; }

        /// <summary>
        /// liefert das FieldNode
        /// </summary>
        public XmlNode FieldNode { get; private set; }

        /// <summary>
        /// Copies names, steps, status texts and translation tables; Index, CurrencySet,
        /// FieldNode and normFields are not copied.
        /// </summary>
        public NormField Clone()
        {
            NormField nf = new NormField();
            // A new list, so later name changes on the clone do not affect the original.
            nf.fieldNames = new List<string>(fieldNames);
            
            nf.StepName = this.StepName;
            nf.Description = this.Description;
            nf.Ronly = this.Ronly;

            nf.NormSteps = new List<NormStep>();
            foreach (NormStep ns in this.NormSteps)
            {
                // Uses the same two constructor forms as the XML constructor, so a status-text
                // step keeps its text parameter and its Statustext flag.
                NormStep nsClone = ns.Statustext ? new NormStep(ns.Sequence, ns.Parameter) { Statustext = true } : new NormStep(ns.Sequence, ns.ParameterList);
                if(ns.TranslationTable != null)
                {
                    // XmlDocument.Clone copies the whole tree, so the clone's translation table is
                    // independent of the original.
                    nsClone.TranslationTable = (XmlDocument)ns.TranslationTable.Clone();
                }
                nf.NormSteps.Add(nsClone);
            }

            return nf;
        }

        #endregion Properties /////////////////////////////////////////////////

        public NormFieldManager normFields { get; set; }

        #region Methods ///////////////////////////////////////////////////////

        /// <summary>
        /// Returns a new component element holding one alias per field name and a setting named
        /// Extraction that contains the NormField element. The result is created in doc but not
        /// attached to it, and FieldNode is repointed to the new NormField element.
        /// </summary>
        public XmlNode ResultNode(XmlDocument doc)
		{
        	// A field without names still produces a component, with an empty name attribute.
        	string fName = fieldNames.Count == 0 ? "" : fieldNames[0];
            XmlNode result = CreateNode(doc, "component", "name", fName);
            
            // Erstes Feld wird bei Normierungsschritten, die sich nur auf 1 Feld beziehen, noch einmal als alias auftauchen
            // das ist aber beabsichtigt.

        	foreach(string fn in this.fieldNames) 
        	{
	            XmlNode nFieldName = CreateNode(doc, "alias", "name", fn);
                result.AppendChild(nFieldName);
        	}
			
        	XmlNode node = CreateNode(doc, "setting", "name", "Extraction");
            XmlNode fieldNode = CreateNode(doc, "NormField", "name", StepName);
            this.AppendAtribute(doc, fieldNode, "description", Description);
            string xml = "";

            // status text steps are collected and appended at the end
            var transformActions = new List<NormStep>();
            // counter holds each step's position among the steps that are not status text, and is
            // used below to put TransChars nodes back in place.
            var counter = 0;
            var transformClasses = new Dictionary<int, XmlNode>();
            // Step.Parameter is spliced in as the element's raw attribute text, so "<seq " +
            // Parameter + " />" only parses if the parameter is attribute markup.
            foreach (var step in NormSteps) {
                if( step.Statustext)
                {
                    transformActions.Add(step);
                    continue;
                }
                switch (step.Sequence)
                {
                    // construct XmlElement with the from and to attributes taken from the parameter
                    case "TransChars":
                        XmlNode transClassNode = doc.CreateElement(step.Sequence);
                        XmlAttribute fromAttribute = doc.CreateAttribute("from");
                        XmlAttribute toAttribute = doc.CreateAttribute("to");
                        // The greedy groups split from="ab" to="cd" into ab and cd; if the
                        // parameter does not match, Replace returns it unchanged and both
                        // attributes get the whole text.
                        var matcher = new Regex("^from=\"(.*)\" to=\"(.*)\"$");
                        var fromValue = matcher.Replace(step.Parameter, "$1");
                        var toValue = matcher.Replace(step.Parameter, "$2");
                        fromAttribute.Value = fromValue;
                        toAttribute.Value = toValue;
                        transClassNode.Attributes.Append(fromAttribute);
                        transClassNode.Attributes.Append(toAttribute);

                        // TransChars steps are kept out of the string and keyed by their position
                        // among the non-status-text steps. For steps [A, TransChars, B], the
                        // string holds A and B, the key is 1, and the node is later inserted
                        // before B.
                        transformClasses.Add(counter, transClassNode);
                        break;

                    // dbTransform embeds its translation table, if there is one
                    case "dbTransform":
                        {
                            if (step.TranslationTable != null)
                            {
                                // The Translation root is nested whole inside the dbTransform
                                // element, and its OuterXml is already well formed.
                                xml = xml + "<" + step.Sequence + " " + step.Parameter + ">";
                                xml += step.TranslationTable.SelectSingleNode("Translation").OuterXml;
                                xml = xml + "</" + step.Sequence + ">";
                            }
                            else
                            {
                                xml = xml + "<" + step.Sequence + " " + step.Parameter + " />";
                            }

                            break;
                        }

                    // all other steps
                    default:
                        xml = xml + "<" + step.Sequence + " " + step.Parameter + " />";
                        break;
                }
                counter = counter + 1;
            }


            // fix regex parameters containing a "
            int index = xml.IndexOf("<Regex");
            int offset = 0;
            var pre = "";
            bool replaced = false;
            while (index >= 0)
            {
                // The end of the Regex element is the first " />" after its start; the length adds
                // 3 to include that closing text.
                int end = xml.IndexOf(" />", index);
                string regEx = xml.Substring(index, (3 + end - index));
                var matcher = new Regex("<Regex pat=\"(.*)\" replace=\"(.*)\" />$");
                string[] splitRegEx = new string[2];
                if (matcher.IsMatch(regEx))
                {
                    splitRegEx[0] = matcher.Replace(regEx, "$1");
                    splitRegEx[1] = matcher.Replace(regEx, "$2");

                    for (var i = 0; i < 2; i++)
                    {
                        // The loop runs backwards so that inserting the longer &quot; does not
                        // shift positions it has not visited yet.
                        for (int j = (splitRegEx[i].Length - 1); j >= 0; j--)
                        {
                            if (splitRegEx[i][j] == '"')
                            {
                                string part1 = splitRegEx[i].Substring(0, j);
                                string part2 = splitRegEx[i].Substring(j + 1);
                                splitRegEx[i] = part1 + "&quot;" + part2;
                                replaced = true;
                            }
                        }
                    }

                }
                // pre collects the text up to and including each rewritten element, but it
                // replaces xml only if at least one quote was escaped.
                pre = pre + xml.Substring(offset, index - offset) + "<Regex pat=\"" + splitRegEx[0] + "\" replace=\"" + splitRegEx[1] + "\" />";

                // Skips past the 3-character " />" so that the next search starts after this
                // element.
                offset = end + 3;
                index = xml.IndexOf("<Regex", end + 3);
            }

            if (replaced == true)
            {
                xml = pre + xml.Substring(offset);
            }


            // pos is decremented on every attempt and rethrows once it drops below zero, which
            // caps the repair attempts at roughly the original string length.
            int pos = xml.Length;
            bool triedReplacement = false;

            Exception ex;
            // The first parse failure escapes every bare ampersand; each later failure escapes the
            // character at the reported position as a numeric reference, for example '<' becomes
            // &#60;. The loop repeats until InnerXml accepts the text.
            do
            {
                ex = null;
                pos--;

                try
                {
                    fieldNode.InnerXml = xml;
                }
                catch (XmlException xmlException)
                {
                    ex = xmlException;
                    if (pos < 0) // not even the & replacement would do it - just give the exception back.
                    {
                        throw; 
                    }
                    // escape the character at the error position
                    if (triedReplacement)
                    {
                        // LinePosition is 1-based, so LinePosition - 1 is the index of the
                        // rejected character.
                        string pre1 = xml.Substring(0, xmlException.LinePosition - 1);
                        string post = xml.Substring(xmlException.LinePosition);
                        xml = pre1 + "&#" + ((int)(xml[xmlException.LinePosition-1])) + ";" + post;
                    }
                    else
                    {
                        triedReplacement = true;

                        // perhaps the ampersand is used in an unwanted way - try escaping all occurences that are not yet escaped
                        for ( int i=0; i<xml.Length; i++)
                        {
                            if (xml[i] == '&')
                            {
                                // Existing references such as &amp; or &#38; are left as they are;
                                // a bare & becomes &#38;, and its trailing "#38;" contains no
                                // further ampersand for the loop to find.
                                var matcher = new Regex("^&(#[0-9]+|[A-Za-z]+);");
                                var subStringAvailable = xml.Substring(i);
                                var subStringMatches = matcher.Match(subStringAvailable).Success;
                                if (!subStringMatches)
                                {
                                    string pre1 = xml.Substring(0, i);
                                    string post = xml.Substring(i + 1);
                                    xml = pre1 + "&#" + ((int)(xml[i])) + ";" + post;
                                }
                            }
                        }
                    }
                }
            } while (ex != null);

            // TransChars nodes are inserted at the position of their step
            foreach (KeyValuePair<int, XmlNode> entry in transformClasses)
            {
                var index2 = entry.Key;
                var transformNode = entry.Value;
                // If the key is past the last child, the node is appended. With two TransChars
                // steps in a row (keys 0 and 1), the first goes into an empty element and the
                // second has key 1 with one child, so both are appended in order.
                if (fieldNode.ChildNodes.Count == 0 || index2 >= fieldNode.ChildNodes.Count)
                {
                    fieldNode.AppendChild(transformNode);
                }
                else
                {
                    var referenceNode = fieldNode.ChildNodes[index2];
                    fieldNode.InsertBefore(transformNode, referenceNode);
                }
            }


            // Statustext-Nodes immer hinten anhängen 
            foreach (NormStep sn in transformActions)
            {
                XmlNode txtNode = doc.CreateElement(sn.Sequence);
                // InnerText escapes markup itself, so status texts need none of the string repair
                // above.
                txtNode.InnerText = sn.Parameter;
                fieldNode.AppendChild(txtNode);
            }
                    
            node.AppendChild(fieldNode);
            result.AppendChild(node);

            // Later readers of FieldNode see the generated element rather than the node that was
            // parsed.
            this.FieldNode = fieldNode;

            return result;
		}



        /// <summary>
        /// Returns an element with one attribute, created in doc but not attached anywhere.
        /// </summary>
        private XmlNode CreateNode(XmlDocument doc, string name, string atrName,
            string atrValue)
        {
            XmlElement element = doc.CreateElement(name);
            XmlAttribute value_attribute = doc.CreateAttribute(atrName);
            value_attribute.Value = atrValue;
            element.Attributes.Append(value_attribute);

            return element;
        }
        
  
        private void AppendAtribute(XmlDocument doc, XmlNode nd, 
            string atrName, string atrValue) 
        {
                XmlAttribute xa = doc.CreateAttribute(atrName);
                xa.Value = atrValue;
                nd.Attributes.Append(xa);
        }

        #endregion Methods ////////////////////////////////////////////////////

        /// <summary>
        /// The class does not implement IDisposable; after this call Add, Contains, FieldNames and
        /// ResultNode dereference null and throw.
        /// </summary>
        public void Dispose()
        {
            fieldNames = null;
            
            NormSteps = null;
            FieldNode = null;

            normFields = null;
        }

        #region ToString //////////////////////////////////////////////////////

        /// <summary>
        /// Returns Description, which is null if it was never set.
        /// </summary>
        public override string ToString()
        {
        	return this.Description;
        }

        #endregion ToString ///////////////////////////////////////////////////
    }
}
