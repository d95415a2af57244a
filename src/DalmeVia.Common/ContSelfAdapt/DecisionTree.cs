/*
 * Keeps a frequency-weighted tree of features as XML: a DT root holds N nodes whose t, f and d1
 * attributes store feature type, usage count and feature value. Callers load or create the tree
 * with GetTree, descend level by level with FindOrInsertFeature while carrying a running maximum
 * count, and prune it with the two thinning methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ContSelfAdapt
{
    public class DecisionTree
    {
        /// <summary>
        /// Only written into the t attribute of new nodes; lookups match on d1 alone, so the same
        /// value under another type reuses the existing node.
        /// </summary>
        public enum FeatureType { SyntaxMask = 1, CharOfString = 2, ZoneHorizontal = 3, ZoneVertical = 4 };
        public const string Node = "N";

        public static XElement GetTree(string DecisionTreeStr)
        {
            // A null or empty string yields a fresh root; any other text must be well-formed XML
            // or Parse throws.
            if (DecisionTreeStr is null || DecisionTreeStr == "")
            { 
                return CreateStartElement();
           }
            else
            { 
                return XElement.Parse(DecisionTreeStr);
            }
        }
        public static IEnumerable<XElement> GetNodes(XElement Tree)
        {
            return Tree.Elements(DecisionTree.Node);
        }

        public static XElement CreateStartElement()
        {
            return new XElement("DT", new XAttribute("fm", "0"));
        }

        static XElement CreateTreeNode(int Type, string Value, int Freq)
        {
            XElement l_childNode = new XElement(Node);
            l_childNode.Add(new XAttribute("t", Type.ToString()));
            l_childNode.Add(new XAttribute("f", Freq));
            l_childNode.Add(new XAttribute("d1", Value));
            return l_childNode;
        }

        public static string GetData1(XElement n)
        {
            return (string)n.Attribute("d1");
        }

        public static int GetFreq(XElement n)
        {
            return ((int)n.Attribute("f"));
        }

        static int IncNodeFreq(XElement x)
        {
            int l_NewFreq = (int)x.Attribute("f");
            x.SetAttributeValue("f", ++l_NewFreq);
            return (l_NewFreq);
        }

        public static XElement FindOrInsertFeature(FeatureType featureType, string FeatureString, XElement Node, ref int FreqMax)
        {
            //wenn nicht schon vorhanden: anlegen
            if (Node.Elements().Where(e => e.Attribute("d1").Value == FeatureString).Count() == 0)
            {
                // With FreqMax 5 the node starts at 4 and the increment below lifts it to 5, so a
                // new feature ranks with the most-used ones; with FreqMax 0 it starts at 0 and
                // ends at 1.
                Node.Add(CreateTreeNode((int)featureType, FeatureString, Math.Max(0, FreqMax - 1)));   //start frequency is max(0, FreqMax - 1)
            }

            // Node mit FeatureString finden und Usage Counter erhöhen
            Node = Node.Elements().Where(e => e.Attribute("d1").Value == FeatureString).First();
            // Node now refers to the first child with this value, whether found or just added, and
            // is returned so the caller can descend one level.
            int l_NewFreq = IncNodeFreq(Node);
            FreqMax = Math.Max(FreqMax, l_NewFreq);
            return Node;
        }

        public static void ThinOutTree_Reduce_f_Values(XElement DecisionTree, int FreqValueThresh, int FreqValueReduction)
        {
            if (DecisionTree.Elements("N").Any(e => (int)e.Attribute("f") > FreqValueThresh))
            {
                // Descendants is lazy, so the loop re-queries after the removal and touches only
                // survivors; with reduction 10, f 7 goes with its subtree, f 50 becomes 40 and f
                // 10 stays at 0.
                var ElementsToModify = DecisionTree.Descendants("N");
                (from e in ElementsToModify where (int)e.Attribute("f") < FreqValueReduction select e).Remove();
                foreach (var item in ElementsToModify)
                {
                    item.SetAttributeValue("f", (int)item.Attribute("f") - FreqValueReduction);
                }
            }
        }

        public static void RemoveSideBranches_LimitRootCount(XElement DecisionTree, int MaxMaskCount, int ReducedMaskCount)
        {
            var n = DecisionTree.Elements("N");
            if (n.Count() > MaxMaskCount)
            {
                // Sorts root counts ascending and keeps the distinct values among the lowest
                // ReducedMaskCount; every root node with one of those values is removed, so counts
                // 1, 2, 2, 5 with 2 give {1, 2} and remove three nodes.
                int[] Last_n_UsedMasks = (from x in n select (int)x.Attribute("f") into m orderby m select m).Take(ReducedMaskCount).Distinct().ToArray();
                (from d in DecisionTree.Elements("N") where Last_n_UsedMasks.Contains((int)d.Attribute("f")) select d).Remove();
            }
        }
    }
}
