/*
 * Field type for linked drop-down lists whose allowed values depend on other fields. Init records
 * which fields come before and after this one. GetAllowedValues uses reflection into an extension
 * assembly loaded by name to learn which attributes act as external keys, gathers their current
 * values from neighbouring fields, and requests the matching allowed values. FillComboBox puts
 * those values into the combo box only when they differ from its items; UpdateControl and
 * UpdateTKLControl call it before the base list update. The session object and the reflected
 * MethodInfo objects are static and shared by all instances, and the reflected calls are invoked
 * on the session that InitializeCSSession stores.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nordaza.Scan.Indexing;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Win32;

namespace Nordaza.Scan.Indexing.FieldTypes
{
   /// <summary>
   /// Adds code to FieldTypeList 
   /// to support linked Dropdown-Lists for RM Attributes
   /// </summary>
   public class FieldTypeStringTableKeyLookup : FieldTypeList
   {
      /// <summary>
      /// Both lists stay null until Init runs, and FillComboBox returns false while m_FieldsBefore
      /// is null.
      /// </summary>
      internal List<Field> m_FieldsBefore = null;
      internal List<Field> m_FieldsAfter = null;
      /// <summary>
      /// Read once, when the type is first used; later registry changes do not affect it for the
      /// life of the process.
      /// </summary>
      public static readonly bool LookForTKLKeysInBothDirections = GetLookForTKLKeysInBothDirectionsValue();
      internal Field m_Field = null;
      static MethodInfo g_AttrAllowableValues = null;
      static MethodInfo g_AttrExtKeyFields = null;
      /// <summary>
      /// Session object obtained by InitializeCSSession; each reflected call below is invoked on
      /// it.
      /// </summary>
      static object g_CSSession = null;
      /// <summary>
      /// Set only after a successful load, so a failed attempt is retried on the next call.
      /// </summary>
      public static bool CSSessionInitiialized = false;
      static MethodInfo g_ClearAttrAllowableValues = null;

      public List<Field> FieldsAfter
      {
         get { return m_FieldsAfter; }
      }

      public FieldTypeStringTableKeyLookup()
      {
      }

      private static bool GetLookForTKLKeysInBothDirectionsValue()
      {
         // A missing key, a blank value, text that bool.TryParse rejects, or any registry error
         // leaves this false.
         bool bLookForTKLKeysInBothDirections = false; // by default 
         try
         {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(
               "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\ConfigurationSetting");
            if (key != null)
            {
               string strValue = (string)key.GetValue("B:LookForTKLKeysInBothDirections");
               if (!string.IsNullOrWhiteSpace(strValue))
               {
                  if (!bool.TryParse(strValue, out bLookForTKLKeysInBothDirections))
                  {
                     Trace.WriteLine("Unable to parse B:LookForTKLKeysInBothDirections value.", Levels.level3);
                  }
               }
               key.Close();
            }
         }
         catch (Exception)
         {
            Trace.WriteLine("Error occured while reading B:LookForTKLKeysInBothDirections value from registry.", Levels.level3);
         }

         return bLookForTKLKeysInBothDirections;
      }

      public void Init(Field field, List<Field> fieldList)
      {
         m_Field = field;
         m_FieldsBefore = new List<Field>();
         m_FieldsAfter = new List<Field>();
         bool bBeforeKeyField = true;
         foreach (Field item in fieldList)
         {
            // Matched by reference, so only the given instance splits the list, and that instance
            // is left out of both lists; if it is absent, every field lands in m_FieldsBefore.
            // Example: fields A, B, C with B as the field give before [A] and after [C].
            if ((object)item == (object)field)
               bBeforeKeyField = false;
            else
            {
               if (bBeforeKeyField)
                  m_FieldsBefore.Add(item);
               else
                  m_FieldsAfter.Add(item);
            }
         }
      }

      public static void ResetArributeValues()
      {
         // Clears two cached MethodInfo objects so the next lookup reloads them; the clear-cache
         // MethodInfo and the session stay as they are.
         g_AttrAllowableValues = null;
         g_AttrExtKeyFields = null;
      }


      ///<summary>
      /// Overridden method, adding code to initialize ComboBox
      /// for input fields
      ///</summary>
      public override Control CreateIndexingControl(object initialValue)
      {
         CustomComboBox comboBox = new CustomComboBox();
         comboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

         // Both modes suggest from the list items. They differ only in whether the user may type
         // free text (DropDown) or must pick an item (DropDownList), and FillComboBox may switch
         // the style later.
         if (FieldTypeList.EnableComboBoxAutoComplete == false)
         {
            comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
         }
         else
         {
            comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
         }

         Controls.AddControl(comboBox);
         return comboBox;
      }

      ///<summary>
      /// Overridden method, adding code to initialize ComboBox
      ///</summary>
      public override void UpdateControl(Control control, object value)
      {
         // Refills only for a non-null value, with index 1 passed on to GetAllowedValues. The
         // empty field name makes ComboBoxRefillNeeded return true, so the items are always
         // replaced here.
         if (value != null)
         {
            ComboBox comboBox = control as ComboBox;

            if (FillComboBox(comboBox, 1, String.Empty) == false)
               Trace.WriteLine("Failed to populate combo box for field of type StringTableKeyLookup",
                               Levels.level2);
         }

         base.UpdateControl(control, value);
      }

      ///<summary>
      /// Overridden method, adding code to initialize ComboBox
      ///</summary>
      public void UpdateTKLControl(Control control, object value, int index)
      {
         ComboBox comboBox = control as ComboBox;

         string fieldName = Indexing.GetFieldName(control);
         // Repopulation is skipped when this control is the box named in
         // Indexing.SelectedComboBoxName, so its current items and the choice among them stay as
         // they are.
         if (String.IsNullOrEmpty(Indexing.SelectedComboBoxName)
            || Indexing.SelectedComboBoxName != fieldName)
         {
            if (FillComboBox(comboBox, index, fieldName) == false)
               Trace.WriteLine("Failed to populate combo box for field of type StringTableKeyLookup",
                               Levels.level2);
         }

         base.UpdateControl(control, value);
      }

      ///<summary>
      /// Gets the data type of the field.
      ///</summary>
      public override Type DataType
      {
         get { return typeof(String); }
      }

      ///<summary>
      /// Gets the display name of the field type.
      ///</summary>
      public override string DisplayName
      {
         get { return "String Table Key Lookup"; }
      }
      /// <summary>
      /// imports session from ARC iXScan
      /// </summary>
      public static void InitializeCSSession()
      {
         // After a success the session is not fetched again while the flag stays set.
         if (CSSessionInitiialized)
            return;
         try
         {
            // Loads the extension by assembly name and reads its session manager's Session
            // property through reflection; any failure, such as a missing assembly or type, is
            // traced and leaves the flag false.
            Assembly assembly = Assembly.Load("ScanExtensionLivelink");
            Type typ = assembly.GetType("Nordaza.Scan.Extension.Livelink.SessionManager", true, true);
            object sessionManager = Activator.CreateInstance(typ);
            PropertyInfo propSession = typ.GetProperty("Session");
            MethodInfo methodGetMeth = propSession.GetGetMethod();
            g_CSSession = methodGetMeth.Invoke(sessionManager, null);
            CSSessionInitiialized = true;
         }
         catch (Exception x)
         {
            Trace.WriteLine("Failed to initialize CS Session from assembly 'ScanExtensionLivelink'. Error: " + x.Message + "\n" + x.StackTrace, Levels.level2);
            if (x.InnerException != null)
               Trace.WriteLine(x.InnerException.ToString(), Levels.level2);
         }
      }

      private static MethodInfo GetAttrAllowableValues()
      {
         // Resolved once and cached in a static field. On failure the field stays null and the
         // error is traced, so the lookup is tried again on the next call.
         if (g_AttrAllowableValues == null)
         {
            try
            {
               Assembly assembly = Assembly.Load("ScanExtensionLivelink");
               Type typ = assembly.GetType("Nordaza.Scan.Extension.Livelink.ILapiSession", true, true);
               g_AttrAllowableValues = typ.GetMethod("AttrAllowableValues");
            }
            catch (Exception x)
            {
               Trace.WriteLine("Failed to get MethodInfo for method 'AttrAllowableValues' from assembly 'ScanExtensionLivelink'. Error: " + x.Message + "\n" + x.StackTrace, Levels.level2);
               if (x.InnerException != null)
                  Trace.WriteLine(x.InnerException.ToString(), Levels.level2);
            }
         }
         return g_AttrAllowableValues;
      }

      private static MethodInfo ClearAttrAllowableCache()
      {
         // Cached and retried on failure in the same way as the allowable-values lookup.
         if (g_ClearAttrAllowableValues == null)
         {
            try
            {
               Assembly assembly = Assembly.Load("ScanExtensionLivelink");
               Type typ = assembly.GetType("Nordaza.Scan.Extension.Livelink.ILapiSession", true, true);
               g_ClearAttrAllowableValues = typ.GetMethod("ClearAttrAllowableCache");
            }
            catch (Exception x)
            {
               Trace.WriteLine("Failed to get MethodInfo for method 'ClearAttrAllowableCache' from assembly 'ScanExtensionLivelink'. Error: " + x.Message + "\n" + x.StackTrace, Levels.level2);
               if (x.InnerException != null)
                  Trace.WriteLine(x.InnerException.ToString(), Levels.level2);
            }
         }
         return g_ClearAttrAllowableValues;
      }

      private static MethodInfo GetAttrExtKeyFieldsMethodInfo()
      {
         // Cached and retried on failure in the same way as the allowable-values lookup.
         if (g_AttrExtKeyFields == null)
         {
            try
            {
               Assembly assembly = Assembly.Load("ScanExtensionLivelink");
               Type typ = assembly.GetType("Nordaza.Scan.Extension.Livelink.ILapiSession", true, true);
               g_AttrExtKeyFields = typ.GetMethod("GetAttrExtKeyFields");
            }
            catch (Exception x)
            {
               Trace.WriteLine("Failed to get MethodInfo for method 'GetAttrExtKeyFields' from assembly 'ScanExtensionLivelink'. Error: " + x.Message + "\n" + x.StackTrace, Levels.level2);
               if (x.InnerException != null)
                  Trace.WriteLine(x.InnerException.ToString(), Levels.level2);
            }
         }
         return g_AttrExtKeyFields;
      }

      private static List<String> AttrAllowableValues(long categoryID, string attrName, List<string> attrKeyNames, List<string> attrKeyValues, List<string> attrKeySetNames, int index, string fieldName, string wfmapInfo)
      {
         // When keys exist but every key value is null or empty, the remote call is skipped and no
         // values are returned. Example: names [A, B] with values ["", null] give an empty list.
         // With no key names the call goes ahead.
         if (attrKeyNames.Count > 0)
         {
            if (attrKeyValues.FindAll(delegate(String s) { return string.IsNullOrEmpty(s); }).Count == attrKeyValues.Count)
               return new List<string>();
         }

         MethodInfo miAAV = GetAttrAllowableValues();
         if (miAAV == null)
            return new List<string>();
         try
         {
            // The argument order must match the reflected method's parameters; the lists are
            // passed as arrays.
            Object[] parameters = new object[] { categoryID, attrName, attrKeyNames.ToArray(), attrKeyValues.ToArray(), attrKeySetNames.ToArray(), index, fieldName, wfmapInfo };
            // A result that is not a string array becomes null, the list constructor then throws
            // into the catch, and the method returns an empty list.
            string[] result = miAAV.Invoke(g_CSSession, parameters) as string[];
            return new List<string>(result);
         }
         catch (Exception x)
         {
            Trace.WriteLine(x.Message, Levels.level2);
         }
         return new List<string>();
      }

      public static void ClearAttrAllowableValues()
      {
         // Does nothing when the clear-cache method cannot be resolved; errors from the call are
         // only traced.
         MethodInfo miCAAC = ClearAttrAllowableCache();
         if (miCAAC == null)
            return;
         try
         {
            miCAAC.Invoke(g_CSSession, null);
         }
         catch (Exception x)
         {
            Trace.WriteLine(x.Message, Levels.level2);
         }
      }

      /// <summary>
      /// An empty result means the attribute has no external key; lookup or call failures also give
      /// an empty list.
      /// </summary>
      private static List<String> GetAttrExtKeyFields(long categoryID, string attrName, string attrSetName, string wfmapInfo)
      {
         try
         {
            MethodInfo miGAEKF = GetAttrExtKeyFieldsMethodInfo();
            if (miGAEKF == null)
               return new List<string>();
            Object[] parameters = new object[] { categoryID, attrName, attrSetName, wfmapInfo };
            string[] result = miGAEKF.Invoke(g_CSSession, parameters) as string[];
            return new List<string>(result);
         }
         catch (Exception x)
         {
            Trace.WriteLine(x.Message, Levels.level2);
            Trace.WriteLine(x.StackTrace, Levels.level2);
         }
         return new List<string>();
      }


      /// <summary>
      /// Sets a ComboBox's items as the allowable values of the Attribute.
      /// If the attribute has an external key, fill according to keyfield values.
      /// Otherwise refers to the CS function AttrAllowableValues to get the allowed values
      /// </summary>
      private bool FillComboBox(ComboBox comboBox, int index, string currentFieldName)
      {
         // Nothing can be filled before Init has set the field and its neighbours.
         if (m_Field == null || m_FieldsBefore == null)
            return false;
         try
         {
            List<string> allowedValues = GetAllowedValues(index);
            // GetAllowedValues is virtual, so an override may return null; the box is then emptied
            // and false is returned.
            if (allowedValues == null)
            {
               comboBox.Items.Clear();
               return false;
            }

            // Items are cleared and re-added only when they differ, so an unchanged list keeps its
            // selection.
            bool isRefillNeeded = ComboBoxRefillNeeded(allowedValues, comboBox, currentFieldName);
            if (isRefillNeeded)
               comboBox.Items.Clear();
            // With auto complete on, a non-empty list makes the box editable, and an empty one
            // switches it to DropDownList so no free text can be typed where nothing is allowed.
            if (allowedValues.Count > 0)
            {
               if (isRefillNeeded)
                  comboBox.Items.AddRange(allowedValues.ToArray());
               if (FieldTypeList.EnableComboBoxAutoComplete && comboBox.DropDownStyle != ComboBoxStyle.DropDown)
                  comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            }
            else
            {
               if (FieldTypeList.EnableComboBoxAutoComplete && comboBox.DropDownStyle != ComboBoxStyle.DropDownList)
                  comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            // True also for an empty list; false signals only a failure.
            return true;
         }
         catch (Exception x)
         {
            Trace.WriteLine("Failed to fill ComboBox. Error: " + x.Message + "\n" + x.StackTrace, Levels.level2);
            comboBox.Items.Clear();
            return false;
         }
      }
      ///<summary>
      /// Checks whether the combo box items differ from the allowed values
      ///</summary>
      /// <returns>true - refill needed, false - no refill needed</returns>
      private bool ComboBoxRefillNeeded(List<string> allowedValues, ComboBox comboBox, string currentFieldName)
      {
         // Refilling is the default. It is skipped only when the counts match, a field name is
         // given, and either this box's drop-down was clicked or no box has been clicked or
         // selected yet; even then every item must equal the allowed value at the same position.
         bool isRefillNeeded = true;
         try
         {
            // add currentFieldName check only if allowedValues are different
            if (allowedValues != null && allowedValues.Count == comboBox.Items.Count
               && !String.IsNullOrEmpty(currentFieldName))
            {
               // continue checking only if indexing happens the first time or user clicked a dropdown
               if (currentFieldName == Indexing.DropDownClickedComboBoxName
                  || (String.IsNullOrEmpty(Indexing.DropDownClickedComboBoxName)
                     && String.IsNullOrEmpty(Indexing.SelectedComboBoxName)))
               {
                  isRefillNeeded = false;
                  for (int i = 0; i < comboBox.Items.Count; i++)
                  {
                     // if it is an IndexingPair, chack its value (correlation info from CS) do not write it out
                     string comboBoxItem = comboBox.Items[i].ToString();
                     // An IndexingPair is compared by its Value rather than its ToString text.
                     // Example: items [A, B] against allowed [A, C] differ at position 1, so a
                     // refill is needed.
                     if (comboBox.Items[i] is IndexingPair)
                        comboBoxItem = ((IndexingPair)comboBox.Items[i]).Value.ToString();
                     if (comboBoxItem != allowedValues[i])
                     {
                        isRefillNeeded = true;
                        break;
                     }
                  }

               }
            }
         }
         catch (Exception)
         {
            // Any error during the comparison falls back to refilling.
            isRefillNeeded = true;
         }
         return isRefillNeeded;
      }

      /// <summary>
      /// Provide allowed values for the current field
      /// </summary>
      public virtual List<string> GetAllowedValues(int index)
      {
         List<string> strKeyFieldsNames = new List<string>();
         List<string> strKeyFieldsValues = new List<string>();
         List<string> strKeyFieldsSetNames = new List<string>();
         List<string> arrExtKeyFields = new List<string>();
         // When the category ID is 1, workflow map info is fetched as well and passed to both
         // reflected calls; otherwise it stays empty.
         long categoryID = TableKeyLookup.GetCategoryID(m_Field.Name);
         string wfmapInfo = string.Empty;
         if (categoryID == 1)
            wfmapInfo = TableKeyLookup.GetWorkflowMapInfo(m_Field.Name);
         arrExtKeyFields = GetAttrExtKeyFields(categoryID, TableKeyLookup.GetAttributeName(m_Field), m_Field.SetName, wfmapInfo);

         // The key lists stay empty when the attribute has no external key, so AttrAllowableValues
         // then queries without key values.
         if (arrExtKeyFields.Count > 0)  // has external key
         {
            strKeyFieldsNames.Clear();
            strKeyFieldsValues.Clear();
            strKeyFieldsSetNames.Clear();
            //Please note the order of attribute names, values and set names should be in accordance with the key field
            TableKeyLookup.GetKeyFieldValues(m_Field, m_FieldsBefore, arrExtKeyFields, index,
               ref strKeyFieldsNames, ref strKeyFieldsValues, ref strKeyFieldsSetNames);
            // Key values are gathered first from the fields before this one. If the number of key
            // names found differs from the number of external keys and the both-directions setting
            // is on, the fields after this one are searched with the same lists.
            if (LookForTKLKeysInBothDirections && arrExtKeyFields.Count != strKeyFieldsNames.Count)
            {
               TableKeyLookup.GetKeyFieldValues(m_Field, m_FieldsAfter, arrExtKeyFields, index,
                  ref strKeyFieldsNames, ref strKeyFieldsValues, ref strKeyFieldsSetNames);
            }
         }
         string attributeName = TableKeyLookup.GetFieldName(m_Field.Name);
         // The index goes on as index + 1, and the name from GetFieldName is passed as the
         // fieldName argument.
         return AttrAllowableValues(categoryID, TableKeyLookup.GetAttributeName(m_Field), strKeyFieldsNames, strKeyFieldsValues,
            strKeyFieldsSetNames, index + 1, attributeName, wfmapInfo);
      }
      /// <summary>
      /// check if currentField is depended on keyField
      /// </summary>
      public static bool IsKeyField(Field currentField, Field keyField)
      {
         // Applies the same category and workflow map rules as GetAllowedValues, then checks
         // whether keyField's attribute name is among currentField's external keys. Lookup
         // failures give an empty key list and so false.
         long categoryID = TableKeyLookup.GetCategoryID(currentField.Name);
         string wfmapInfo = string.Empty;
         if (categoryID == 1)
            wfmapInfo = TableKeyLookup.GetWorkflowMapInfo(currentField.Name);
         List<string> arrExtKeyFields = new List<string>();
         arrExtKeyFields = GetAttrExtKeyFields(categoryID, TableKeyLookup.GetAttributeName(currentField), currentField.SetName, wfmapInfo);
         return arrExtKeyFields.Contains(TableKeyLookup.GetAttributeName(keyField));
      }
   }
}
