/*
 * Runs an interactive import of attributes into the indexing configuration. It requires an open
 * session and lets the user pick an item in a browser dialog. It then gathers that item's
 * attributes and, if requested, its retention attributes, and checks the result against the fields
 * already configured. The returned bool tells the caller whether the collected fields may be
 * applied, while the fields themselves come back through the ref parameter. A per-user registry
 * switch decides whether importing an already configured category is refused.
 */
#region Using
using System;
using System.Collections;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Extension.Livelink;
using Nordaza.Scan.Indexing;
#endregion

namespace Nordaza.Scan.Indexing.Import.Livelink
{
    /// <summary>
    /// Class LivelinkImportPlugin
    /// </summary>
    public class LiveLinkImportPlugin : IIndexingImport
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the LiveLinkImportPlugin class.
        /// </summary>
        public LiveLinkImportPlugin()
        {
        }

        #endregion

        #region Public methods

        #region IIndexingImport Members

        /// <summary>
        /// Imports the attributes from Livelink.
        /// </summary>
        /// <param name="configuredFields">The configured fields.</param>
        /// <param name="fields">The fields which should be imported.</param>
        /// <param name="references">not used.</param>
        /// <param name="fieldCounts">not used.</param>
        /// <returns>Whether the import may be applied.</returns>
        public bool Import(ArrayList configuredFields, ref ArrayList fields,
            ArrayList references, ref Hashtable fieldCounts)
        {
            // Field counts are cleared first, so the caller gets null back whatever the outcome.
            fieldCounts = null;
            
            ILapiSession session = SessionManager.Session;
            // Without a session nothing is shown and the import is reported as not applicable. The
            // fields argument is left untouched in that case.
            if (session == null)
                return false;
            // Pumps pending window messages before switching to the wait cursor.
            System.Windows.Forms.Application.DoEvents();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            LivelinkImport importer = new LivelinkImport(session);

            try
            {
                // Show browsing window
                CategoryBrowser brw = new CategoryBrowser(session);
                // The default cursor is restored before the modal dialog opens, so browsing is not
                // shown as busy.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                brw.ShowDialog();
                // A null Category means the dialog closed without a selection, so the import is
                // not applicable.
                if (brw.Category == null)
                    return false;

                System.Windows.Forms.Application.DoEvents();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // GetAttributes catches and shows its own errors, so a failed download arrives
                // here as a partial or empty list. It returns null only for a null item, which the
                // check above rules out.
                fields = importer.GetAttributes(brw.Category);
                if (brw.ImportRMAttributes)
                {
                    // The REST path queries the chosen item and appends the results. The other
                    // path asks the shared RM session to load its attribute list and appends that
                    // list only when the load call returns non-null.
                    if (SessionManager.UseRESTImplementation)
                    {
                        fields.AddRange(importer.GetRMAttributes(brw.Category));
                    }
                    else
                    {
                        IRMSession rmSession = SessionManager.RMSession; 
                        if (rmSession.GetAttributes() != null)
                        {
                            // This may set fields to null on failure, and the Count check below
                            // then throws into the catch, which returns false.
                            fields = importer.GetRMAttributes(rmSession.RMattributes, ref fields);    
                        }
                    }
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                // An empty result only warns the user, and the duplicate-category check is
                // skipped.
                if (fields.Count < 1)
                {
                    System.Windows.Forms.MessageBox.Show(null, StringTable.GetString("NoAttributesImported"),
                        Caption.EnterpriseScan,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else
                {
                    // With at least one field, the outcome depends on the duplicate-category
                    // check.
                    return CheckCategoryVersion(configuredFields, fields);
                }
            }
            catch (Exception ex)
            {
                // Shows only the exception message, then restores the cursor, which may still be
                // the wait cursor set above.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return false;
            }
            // Reached after the empty-import warning, so the import is still
            // reported as applicable.
            return true;
        }


        /// <summary>
        /// Checks whether an imported category is already configured.
        /// </summary>
        /// <param name="existingFields">The configured fields.</param>
        /// <param name="importedFields">The imported fields.</param>
        /// <returns>False if the check is enabled and a category is already configured.</returns>
        private static bool CheckCategoryVersion(ArrayList existingFields, ArrayList importedFields)
        {
            // Stays false unless the registry value is found and set. The check is therefore off
            // by default and whenever reading the setting fails.
            bool result = false;
            try
            {
                {
                    // If the key is missing, OpenSubKey returns null and the GetValue call throws
                    // into the catch. A non-string value makes the cast throw the same way.
                    string checkVersion =
                        (string)
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                            @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\CustomSettings")
                        .GetValue("B:CheckAttributeVersion");
                    // Only the text true, in any letter case, turns the check on.
                    if (!string.IsNullOrEmpty(checkVersion) &&
                        string.Compare(checkVersion, "true", StringComparison.InvariantCultureIgnoreCase) == 0)
                        result = true;
                }

            }
            catch (Exception ex)
            {
                // Read failures are only traced, and the method continues with the check disabled.
                System.Diagnostics.Trace.WriteLine(ex.Message, "2.LOGSEV");
            }

            if (result)
            {
                // Every imported field is compared with every configured field. The first
                // case-insensitive match of category ids ends the scan.
                foreach (Field importedField in importedFields)
                {
                    foreach (Field existingField in existingFields)
                    {
                        if (string.Compare(importedField.CategoryId, existingField.CategoryId, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            System.Windows.Forms.MessageBox.Show(null,
                                                                 string.Format(
                                                                               StringTable.GetString(
                                                                                                     "CategoryAlreadyExists"),
                                                                               importedField.CategoryId),
                                                                 Caption.EnterpriseScan,
                                                                 System.Windows.Forms.MessageBoxButtons.OK,
                                                                 System.Windows.Forms.MessageBoxIcon.Error);
                            // Only the first clash is reported. The caller's fields list has
                            // already been replaced before this check, even when false is
                            // returned.
                            return false;
                        }
                    }
                }
            }

            // Reached when the check is disabled or no category id matched.
            return true;
        }



        #region Implementation of IPlugin

        /// <summary>
        /// Gets the menu entry.
        /// </summary>
        public string MenuEntry
        {
            // Stops the JIT from inlining this getter.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return StringTable.GetString(@"Import from Livelink..."); }
        }

        #endregion

        #endregion
    }
}
#endregion
