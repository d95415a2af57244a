/*
 * Builds an ordered list of normalization steps from the child elements of an XML node and replays
 * it on a field candidate. The constructor turns each usable TransChars or Regex element into a
 * ListDictionary keyed by the Param values and appends it to actionList. interpreteActionSequence
 * then walks that list in document order, so each step sees the value left by the step before it.
 * TransChars steps rewrite characters in a range of the value, Regex steps may replace the value
 * and set its state, and the final state decides the result.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

using CymeVio;

using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data;
using DrabeTix.Data.Xml;
using DalmeVia.Common;

namespace InvoiceCENTER.Data
{
    public class IcActionSeq
    {
        
        
        /// <summary>
        /// Passes the same input, output field and result straight through from
        /// interpreteActionSequence.
        /// </summary>
        private bool POlistFilt(CompactField cf, out CompactField ocf)
        {
            return interpreteActionSequence(cf, out ocf);
        }

        enum Action
        {
            TransChars, Regex
        }
        /// <summary>
        /// Keys of each step's ListDictionary, used through their int values. A key a step never
        /// set reads back as null, which is how optional attributes are detected.
        /// </summary>
        enum Param
        {
            action, fromChars, toChars, st, length, pattern, replacement, stateMatch, stateNoMatch
        }
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcActionSeq));
        private CymeVio.NormOps m_Norm = new CymeVio.NormOps();
        /// <summary>
        /// Holds one entry per accepted XML element, in document order. Only the constructor fills
        /// it, and each interpreteActionSequence call reads it.
        /// </summary>
        private List<ListDictionary> actionList = new List<ListDictionary>();

        /// <summary>
        /// A null node leaves the sequence empty, so interpretation keeps the value unchanged and
        /// only the field's existing state decides the result.
        /// </summary>
        public IcActionSeq(XmlNode normInfoNode)
        {
           
            generateActionSequnce(normInfoNode);
        }
        public bool interpreteActionSequence(CompactField cf, out CompactField ocf)
        {
            ocf = cf;
            // Receives each Regex result through ref. It carries over between Regex steps and is
            // copied into the value only on a match.
            string normalized = "";
            DataState retDS = DataState.MANUAL;
            foreach (ListDictionary ldi in actionList)
            {
                switch ((Action)ldi[(int)Param.action])
                {
                    case Action.TransChars:
                        // The default length runs from st to the end, with st counted from 1: a
                        // value "ABCDE" with st 2 gives 5 - 2 + 1 = 4. It reads Value.Length, so
                        // the value must not be null.
                        int length = (ocf.Value.Length - (int)ldi[(int)Param.st]) + 1;
                        if (ldi[(int)Param.length] != null)
                        {
                            // The length attribute is kept as text and converted here, so a
                            // non-numeric length throws FormatException each time the step runs,
                            // not while the sequence is built.
                            length = System.Convert.ToInt32((string)ldi[(int)Param.length]);
                        }
                        ocf.Value = m_Norm.translateSubstring(ocf.Value,
                                                              (string)ldi[(int)Param.fromChars],
                                                              (string)ldi[(int)Param.toChars],
                                                              (int)ldi[(int)Param.st],
                                                              length);
                        break;
                    case Action.Regex:
                        if (ldi[(int)Param.pattern] != null && ldi[(int)Param.replacement] != null)
                        {
                            // normalizeReg reports the outcome as a DataState and writes any
                            // rewritten value into normalized.
                            retDS = m_Norm.normalizeReg(ocf.Value, ref normalized,
                                                        (string)ldi[(int)Param.pattern],
                                                        (string)ldi[(int)Param.replacement]);
                            // Only a match (the norm's dsDone) replaces the value; on no match the
                            // value is left unchanged and only the state may change.
                            if (retDS == DataState.dsDone)
                            {
                                ocf.Value = normalized;
                                // Without a stateMatch attribute the candidate stays accepted (filled).
                                if (ldi[(int)Param.stateMatch] == null)
                                {
                                    ocf.State = DataState.filled;
                                }
                                else
                                {
                                    // The literal noChange keeps the state the field already had;
                                    // any other text is mapped to a state by stateDS2DM_legacy.
                                    if ((string)ldi[(int)Param.stateMatch] != "noChange")
                                    {
                                        ocf.State = (DataState)DalmeVia.Common.BobFieldRuleTransform.stateDS2DM_legacy((string)ldi[(int)Param.stateMatch]);
                                    }
                                }
                            }
                            else
                            {
                                if (ldi[(int)Param.stateNoMatch] == null)
                                {
                                    // With no stateNoMatch attribute, the state from normalizeReg
                                    // is taken as is. The candidate is then accepted only if that
                                    // state is filled and no later step changes it.
                                    ocf.State = retDS;
                                }
                                else
                                {
                                    if ((string)ldi[(int)Param.stateNoMatch] != "noChange")
                                    {
                                        ocf.State = (DataState)DalmeVia.Common.BobFieldRuleTransform.stateDS2DM_legacy((string)ldi[(int)Param.stateNoMatch]);
                                    }
                                }



                            }
                        }
                        break;
                }
            }
            // Only the state decides the result: a candidate is accepted while it is filled, the
            // state the lists give their candidates, so a sequence with no Regex step accepts it.
            return (ocf.State == DataState.filled);
        }

        /// <summary>
        /// Element names other than TransChars and Regex are ignored. So are elements missing a
        /// required attribute pair (from and to, or pat and replace), and no error is raised.
        /// </summary>
        private void generateActionSequnce(XmlNode normInfoNode)
        {
            if (normInfoNode != null)
            {
                foreach (XmlNode node in normInfoNode.SelectNodes("./*"))
                {

                    ListDictionary s = new ListDictionary();

                    switch (node.Name)
                    {
                        case "TransChars":
                            XmlNode fromNode = node.SelectSingleNode("@from");
                            XmlNode toNode = node.SelectSingleNode("@to");
                            XmlNode stNode = node.SelectSingleNode("@start");
                            XmlNode lengthNode = node.SelectSingleNode("@length");
                            // start defaults to 1 and is converted at once, so a non-numeric start
                            // attribute throws while the constructor runs.
                            int start = 1;
                            if (stNode != null)
                            {
                                start = System.Convert.ToInt32(stNode.Value);
                            }
                            if (fromNode != null && toNode != null)
                            {
                                s[(int)Param.action] = Action.TransChars;
                                s[(int)Param.fromChars] = fromNode.Value;
                                s[(int)Param.toChars] = toNode.Value;
                                s[(int)Param.st] = start;
                                // A missing length is stored as null, so the step later covers the
                                // rest of the value from start.
                                s[(int)Param.length] = (lengthNode != null) ? lengthNode.Value : null;
                                actionList.Add(s);
                            }
                            break;
                        case "Regex":
                            XmlNode patNode = node.SelectSingleNode("@pat");
                            XmlNode replaceNode = node.SelectSingleNode("@replace");
                            XmlNode stateMatchNode = node.SelectSingleNode("@stateMatch");
                            XmlNode stateNoMatchNode = node.SelectSingleNode("@stateNoMatch");


                            if (patNode != null && replaceNode != null)
                            {
                                s[(int)Param.action] = Action.Regex;
                                s[(int)Param.pattern] = patNode.Value;
                                s[(int)Param.replacement] = replaceNode.Value;
                                s[(int)Param.stateMatch] = (stateMatchNode != null) ? stateMatchNode.Value : null;
                                s[(int)Param.stateNoMatch] = (stateNoMatchNode != null) ? stateNoMatchNode.Value : null;
                                actionList.Add(s);
                            }
                            break;
                    }
                }
            }
        }
    }
}
