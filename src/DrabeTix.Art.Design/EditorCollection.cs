/*
 * Holds a list of editors and follows the workbench's editor activation events to track the active
 * editor's key. Editors can be found or removed by EditorKey. Current matches the tracked key
 * against this list, so it is null when no editor is active or when the active editor is not in
 * the list.
 */
using System;
using System.Collections.Generic;

using DrabeTix.ArtClient.Utility;
using DrabeTix.Ide.Plugins.Workbench;

namespace DrabeTix.Art.Design
{
    internal class EditorCollection : List<IEditor>
    {
        private IWorkbench workbench;
        /// <summary>
        /// Set by each activation and cleared to null by any deactivation.
        /// </summary>
        private string activeKey;

        public EditorCollection(IWorkbench workbench)
        {
            Guard.ArgumentNotNull(workbench, "workbench");

            this.workbench = workbench;
            this.workbench.EditorActivated += new EditorEventHandler(EditorActivated);
            this.workbench.EditorDeactivated += new EditorEventHandler(EditorDeactivated);
        }

        ~EditorCollection()
        {
            workbench.EditorActivated -= new EditorEventHandler(EditorActivated);
            workbench.EditorDeactivated -= new EditorEventHandler(EditorDeactivated);
        }

        public string CurrentEditorKey
        {
            get
            {
                return activeKey;
            }
        }

        public IEditor Current
        {
            get
            {
                return FindEditor(activeKey);
            }
        }

        public IEditor FindEditor(string key)
        {
            // A null key, such as the one left after a deactivation, finds nothing.
            if (key == null)
            {
                return null;
            }
            foreach (IEditor editor in this)
            {
                if (editor.EditorKey.Equals(key))
                {
                    return editor;
                }
            }
            return null;
        }

        public void RemoveEditor(string key)
        {
            foreach (var tmpEditor in this)
            {
                if (tmpEditor.EditorKey.Equals(key))
                {
                    // Changing the list ends enumeration, so the break straight after Remove is
                    // required; only the first matching editor is removed.
                    this.Remove(tmpEditor);
                    break;
                }
            }
        }

        private void EditorActivated(object sender, EditorEventArgs e)
        {
            activeKey = e.EditorKey;
        }

        private void EditorDeactivated(object sender, EditorEventArgs e)
        {
            // Any deactivation clears the key, whichever editor sent it.
            activeKey = null;
        }
    }
}
