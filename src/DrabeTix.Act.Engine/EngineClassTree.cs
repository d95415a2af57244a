/*
 * Translates between the root strings shown for class trees ("No Class Tree", "Types",
 * "Type.<name>", "Global.<name>") and dot-separated paths inside the DataSchema's two ClassTree
 * objects: document classes and global classes. Setting CurrentRoot picks the active tree.
 * CurrentRootSchemaPath turns the root into a path that GetClass walks, RecurseClasses flattens
 * for GetClasses, and AddClasses puts in front of new classes. The handlers subscribed in the
 * constructor keep engine.Parameters in step with edits to either tree, by moving its
 * CurrentClassTreeRoot or by calling OnClassTreeChanged.
 */
using DrabeTix.Data.Xml.Classes;
using DrabeTix.Data.Xml.Schema;
using ClassEventArgs = DrabeTix.Data.Xml.Classes.ClassEventArgs;
using System;
using System.Collections.Generic;

namespace DrabeTix.Act.Engine
{
    public class EngineClassTree
    {
        /// <summary>
        /// Types is the whole document tree, Type one top-level class in it, Global one class under
        /// the global tree, and NoClassTree no tree.
        /// </summary>
        internal enum TreeType : int { Types, Type, Global, NoClassTree };

        private DataSchema dataSchema;
        private ActEngine engine;
        private ClassTree classTreeTypes;
        private ClassTree classTreeGlobals;

        /// <summary>
        /// Starts as NoClassTree, so CurrentClassTree is null until CurrentRoot is assigned, even
        /// though the initial "" would be classified as Type by the setter.
        /// </summary>
        private TreeType currentTreeType = TreeType.NoClassTree;

        private string currentRoot = "";

        public EngineClassTree(DataSchema dataSchema, ActEngine engine)
        {
            this.dataSchema = dataSchema;
            this.engine = engine;
            classTreeTypes = (ClassTree)dataSchema.DocumentClasses;
            classTreeTypes.ClassRenamed += new EventHandler<ClassEventArgs>(classTreeTypes_ClassRenamed);
            classTreeTypes.ClassesAdded += new EventHandler<ClassesEventArgs>(classTreeTypes_ClassesAdded);
            classTreeTypes.ClassesRemoved += new EventHandler<ClassesEventArgs>(classTreeTypes_ClassesRemoved);

            classTreeGlobals = (ClassTree)dataSchema.GlobalClasses;
            classTreeGlobals.ClassesAdded += new EventHandler<ClassesEventArgs>(classTreeGlobals_ClassesAdded);
            classTreeGlobals.ClassesRemoved += new EventHandler<ClassesEventArgs>(classTreeGlobals_ClassesRemoved);
            classTreeGlobals.ClassRenamed += new EventHandler<ClassEventArgs>(classTreeGlobals_ClassRenamed);
        }

        public string CurrentRoot
        {
            get { return currentRoot; }
            set
            {
                currentRoot = value;
                // The "Global." prefix is tested first; a string matching none of the checks,
                // whether "Type.Invoice" or any unknown text, is treated as Type, and a null value
                // throws here.
                if (currentRoot.StartsWith("Global."))
                {
                    currentTreeType = TreeType.Global;
                }
                else if (currentRoot == GetClassTreePath("", TreeType.NoClassTree))
                {
                    currentTreeType = TreeType.NoClassTree;
                }
                else if (currentRoot == GetClassTreePath("", TreeType.Types))
                {
                    currentTreeType = TreeType.Types;
                }
                else
                {
                    currentTreeType = TreeType.Type;
                }
            }
        }

        /// <summary>
        /// Types and Type both use the document tree; No Class Tree gives null, so AddClasses needs
        /// another root, while GetClasses just returns an empty array.
        /// </summary>
        public ClassTree CurrentClassTree
        {
            get
            {
                switch (currentTreeType)
                {
                    case TreeType.Global: return classTreeGlobals;
                    case TreeType.NoClassTree: return null;
                    default: return classTreeTypes;
                }
            }
        }

        public string CurrentRootSchemaPath
        {
            // Example: "Type.Invoice" gives "Invoice", "Global.Address" gives "rootType.Address",
            // and "Types", "No Class Tree" or any other string give "", which GetClass reads as
            // the tree itself.
            get
            {
                string path = "";
                if (currentRoot.StartsWith("Type."))
                {
                    path = currentRoot.Substring(5);
                }
                else if (currentRoot == "Types")
                {
                    path = "";
                }
                else if (currentRoot.StartsWith("Global."))
                {
                    path = "rootType." + currentRoot.Substring(7);
                }

                return path;
            }
        }

        /// <summary>
        /// Lists every root CurrentRoot can take: the two fixed entries, one "Type." entry per
        /// top-level document class except documentType, and one "Global." entry per child of the
        /// first global node.
        /// </summary>
        public string[] GetClassRoots()
        {
            List<string> roots = new List<string>();
            roots.Add(GetClassTreePath("", TreeType.NoClassTree));
            roots.Add(GetClassTreePath("", TreeType.Types));
            foreach (ClassNode node in classTreeTypes.Nodes)
            {
                if (node.Name != "documentType")
                {
                    roots.Add(GetClassTreePath(node.Name, TreeType.Type));
                }
            }
            if (classTreeGlobals.Nodes.Count > 0)
            {
                foreach (ClassNode node in classTreeGlobals.Nodes[0].Nodes)
                {
                    roots.Add(GetClassTreePath(node.Name, TreeType.Global));
                }
            }
            return roots.ToArray();
        }

        /// <summary>
        /// Paths come back relative to the current root in depth-first order, and documentType is
        /// skipped at every level.
        /// </summary>
        public string[] GetClasses()
        {
            string root = engine.Parameters.CurrentClassTreeRoot;
            List<string> classes = new List<string>();
            RecurseClasses(GetClass(CurrentRootSchemaPath), "", classes);
            return classes.ToArray();
        }

        public void AddClasses(string[] classPaths)
        {
            // The clone leaves the caller's array unchanged while its entries are prefixed.
            string[] cps = (string[])classPaths.Clone();
            string r = CurrentRootSchemaPath;
            // With root "Invoice" and input "Lines.Item" the tree receives "Invoice.Lines.Item";
            // under Types the empty root adds no dot.
            if (r.Length > 0)
            {
                r = r + ".";
            }
            for (int i = 0; i < cps.Length; i++)
            {
                cps[i] = r + cps[i];
            }
            CurrentClassTree.AddClasses(cps);
        }

        private void classTreeTypes_ClassesAdded(object sender, ClassesEventArgs e)
        {
            engine.Parameters.OnClassTreeChanged();
        }

        private void classTreeTypes_ClassRenamed(object sender, ClassEventArgs e)
        {
            // Renames in the document tree matter only while Types or a Type root is active.
            if (CurrentClassTree != classTreeTypes)
            {
                return;
            }

            // If the renamed class is the root itself, the root string follows it: renaming
            // "Invoice" to "Bill" under "Type.Invoice" sets "Type.Bill". Otherwise a rename whose
            // old path starts with the root path refreshes; under Types the root path is "", so
            // every rename matches.
            if (e.OldPath == CurrentRootSchemaPath)
            {
                engine.Parameters.CurrentClassTreeRoot = GetClassTreePath(e.NewPath, currentTreeType);
            }
            else if (e.OldPath.StartsWith(CurrentRootSchemaPath))
            {
                engine.Parameters.OnClassTreeChanged();
            }
        }

        private void classTreeTypes_ClassesRemoved(object sender, ClassesEventArgs e)
        {
            if (CurrentClassTree != classTreeTypes)
            {
                return;
            }

            // Only a path equal to the root path resets to No Class Tree, and the method then
            // returns without OnClassTreeChanged; any other removal just refreshes.
            foreach (String s in e.Paths)
            {
                if (s == CurrentRootSchemaPath)
                {
                    engine.Parameters.CurrentClassTreeRoot = GetClassTreePath("", TreeType.NoClassTree);
                    return;
                }
            }
            engine.Parameters.OnClassTreeChanged();
        }

        private void classTreeGlobals_ClassesAdded(object sender, ClassesEventArgs e)
        {
            engine.Parameters.OnClassTreeChanged();
        }

        /// <summary>
        /// Same idea as the document-tree handler, but every rename other than of the root
        /// refreshes, with no prefix test.
        /// </summary>
        private void classTreeGlobals_ClassRenamed(object sender, ClassEventArgs e)
        {
            if (CurrentClassTree == classTreeTypes)
            {
                return;
            }
            if (e.OldPath == CurrentRootSchemaPath)
            {
                // Global schema paths carry a "rootType." prefix that root strings omit, so it is
                // cut off: a new path "rootType.Address2" gives "Global.Address2".
                engine.Parameters.CurrentClassTreeRoot = GetClassTreePath(e.NewPath.Substring("rootType.".Length), currentTreeType);
            }
            else
            {
                engine.Parameters.OnClassTreeChanged();
            }
        }

        private void classTreeGlobals_ClassesRemoved(object sender, ClassesEventArgs e)
        {
            if (CurrentClassTree == classTreeTypes)
            {
                return;
            }
            foreach (string s in e.Paths)
            {
                if (s == CurrentRootSchemaPath)
                {
                    engine.Parameters.CurrentClassTreeRoot = GetClassTreePath("", TreeType.NoClassTree);
                    return;
                }
            }
            engine.Parameters.OnClassTreeChanged();
        }

        /// <summary>
        /// Example: ("Invoice", Type) gives "Type.Invoice" and ("Address", Global) gives
        /// "Global.Address"; Types and NoClassTree ignore nodePath.
        /// </summary>
        internal static string GetClassTreePath(string nodePath, TreeType treeType)
        {
            switch (treeType)
            {
                case TreeType.Types: return "Types";
                case TreeType.Type: return string.Format("Type.{0}", nodePath);
                case TreeType.Global: return string.Format("Global.{0}", nodePath);
                case TreeType.NoClassTree: return "No Class Tree";
                default: return "";
            }
        }


        /// <summary>
        /// Descends one name per level, taking the first child with that name: for "Invoice.Lines"
        /// it finds Invoice among the top nodes, then Lines among its children. "" returns the tree
        /// itself and any missing segment returns null.
        /// </summary>
        private IClassNode GetClass(string path)
        {
            if (path == "")
            {
                return CurrentClassTree;
            }
            char[] ch = new char[] { '.' };
            string[] nodeNames = path.Split(ch);
            List<IClassNode> classNodes = CurrentClassTree.Nodes;
            IClassNode currentClassNode = null;
            for (int i = 0; i < nodeNames.Length; i++)
            {
                bool isFound = false;
                foreach (IClassNode node in classNodes)
                {
                    if (node.Name == nodeNames[i])
                    {
                        isFound = true;
                        currentClassNode = node;
                        break;
                    }
                }
                if (!isFound)
                {
                    return null;
                }
                classNodes = currentClassNode.Nodes;
            }

            return currentClassNode;
        }

        /// <summary>
        /// Pre-order walk that adds each node's path before its descendants, so a child A holding B
        /// yields "A" then "A.B"; a documentType node and its whole subtree are left out.
        /// </summary>
        private void RecurseClasses(IClassNode classNode, string path, List<string> classes)
        {
            if (classNode == null)
            {
                return;
            }

            foreach (IClassNode node in classNode.Nodes)
            {
                if (node.Name != "documentType")
                {
                    string s = path + (path != "" ? "." : "") + node.Name;
                    classes.Add(s);
                    RecurseClasses(node, s, classes);
                }
            }
        }
    }
}
