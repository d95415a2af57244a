/*
 * Builds a list of indexing Field objects from the entity types of a customization model's data
 * dictionary. GetAttributes lets the user pick entity types in a DoctypePickerForm and passes each
 * selected one to GetAttributesFromEntity, which turns its property descriptors into Fields and
 * appends them to one shared ArrayList. Primitive descriptors map directly. Relation descriptors
 * become popup fields that point at the related entity, but only when the form's ImportRelations
 * is set and IsSupportedRelationType accepts them. FieldTypeConvertorECR picks each field type,
 * and properties it cannot map are dropped; GetWSPropertyDescriptor searches every entity type for
 * a descriptor by identifier.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;
using Nordaza.Scan.Extension.ECR;
using Nordaza.Scan.Indexing.FieldTypes;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

namespace Nordaza.Scan.Indexing.Import.ECR
{
    public class DmsImport
    {
        /// <summary>
        /// Model whose DataDictionary supplies the entity types; set once by the constructor and
        /// read by GetAttributes and GetWSPropertyDescriptor.
        /// </summary>
        private AlraVia.Customization.Model.ICustomizationModel custModel;
        private EditContext editContext;
        public DmsImport(ref ICustomizationModel a_ds)
        {
            custModel = a_ds;
        }

        /// <summary>
        /// Returns the fields for all entity types chosen in the picker; if the dialog is not
        /// confirmed with OK, the list comes back empty. The wait cursor is shown while the entity
        /// types are read and again while fields are built, and the previous cursor is restored
        /// before the dialog opens.
        /// </summary>
        public ArrayList GetAttributes()
        {
            ArrayList container = new ArrayList();
            Cursor prevCur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            IModelItemCollection<IEntityType> nodeTypes = custModel.DataDictionary.EntityTypes;
            Cursor.Current = prevCur;
            DoctypePickerForm frm = new DoctypePickerForm(nodeTypes);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                prevCur = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                foreach (AlraVia.Customization.Model.DataDict.WS.EntityType item in frm.SelectedItems)
                {
                    GetAttributesFromEntity(container, item, frm.ImportRelations);
                }
                Cursor.Current = prevCur;
            }
            return container;
        }


        /// <summary>
        /// Accepts a relation only if it has one property mapping whose source is not a nordaza.dms
        /// primitive, not Decimal and not Time, and whose target is single-valued;
        /// GetAttributesFromEntity calls this before reading PropertyMappings[0].
        /// </summary>
        private bool IsSupportedRelationType(RelationType relType)
        {
            bool b = true;

            if (relType.PropertyMappings.Count > 1) // only support simple 1 to 1 relations
                b = false;

            if (b)
            {
                PropertyMapping pm = (PropertyMapping)relType.PropertyMappings[0];
                PrimitiveType sourceProp = (PrimitiveType)pm.SourcePropertyType;
                PrimitiveType targetProp = (PrimitiveType)pm.TargetPropertyType;

                if (sourceProp.Identifier.StartsWith("nordaza.dms")) // don't import system type primitives
                    b = false;

                if (b)
                {
                    if (sourceProp.DataType.Equals(DataType.Decimal))
                        b = false;
                }


                if (b)
                {
                    if (sourceProp.DataType.Equals(DataType.Time)) // relations on time not supported
                        b = false;
                }

                if (b)
                {
                    if (targetProp.IsMultivalue) // multivalue on target property --> not supported
                        b = false;
                }


            }
            return b;
        }


        /// <summary>
        /// Appends one Field per usable descriptor of et to container. Nothing is added for
        /// descriptors that are neither an imported relation nor a primitive, relations that fail
        /// IsSupportedRelationType, primitives without a PrimitiveType, or types the convertor maps
        /// to null.
        /// </summary>
        private void GetAttributesFromEntity(ArrayList container, EntityType et, bool importRelations)
        {
            WSEntityType entity = et.SourceObject as WSEntityType;
            // ToList copies the descriptors, so adding DisplayName below extends only this local
            // list and leaves the entity's own descriptors unchanged; a null descriptor array
            // yields an empty list.
            IList props = entity.wsPropDescs != null ? entity.wsPropDescs.ToList() : new List<WSPropertyDescriptor>();

            if (et.CanHaveContent) // for document add DisplayName of the document content
            {
                // The DisplayName descriptor is looked up across all entity types rather than on
                // et alone; if none has it, no extra field is added.
                WSPropertyDescriptor displayName = GetWSPropertyDescriptor("nordaza.dms:DisplayName");
                if (displayName != null)
                {
                    props.Add(displayName);
                }
            }

            foreach (WSPropertyDescriptor wsDesc in props)
            {

                PrimitiveType ptField = null;
                bool mandatory = false;

                string fieldId = null;
                string fieldDisplayName = null;
                string pluginData = null;
                bool multiValue = false;

                // When relations are not imported, a relation descriptor reaches the primitive
                // branch only if it is also a WSPrimitiveDescriptor; otherwise it is skipped.
                if (wsDesc is WSRelationDescriptor && importRelations)
                {
                    // special handling for relation descriptors, only import "simple" relations (2 attributes linked)
                    RelationDescriptor relDesc = new RelationDescriptor(wsDesc as WSRelationDescriptor);
                    RelationType relType = relDesc.PropertyType as RelationType;
                    if (relType == null)
                        continue;
                    EntityType relSourceEntityType = (EntityType)relType.SourceEntityType;

                    if (!IsSupportedRelationType(relType))
                        continue;

                    PropertyMapping pm = (PropertyMapping)relType.PropertyMappings[0];
                    PrimitiveType sourceProp = (PrimitiveType)pm.SourcePropertyType;
                    // Mandatory comes from the source entity's own descriptor for the mapped
                    // source property; if that lookup finds nothing or a non-primitive descriptor,
                    // the field stays optional.
                    PropertyDescriptor pd = relSourceEntityType.PrimitiveDescriptors.GetItemByIdentifier(sourceProp.Identifier) as PropertyDescriptor;
                    if (pd is PrimitiveDescriptor && (pd as PrimitiveDescriptor).IsMandatory)
                    {
                        mandatory = true;
                    }

                    fieldId = et.Identifier + ":" + sourceProp.Identifier; // Example : Document:nordaza.dms:RefObject

                    fieldDisplayName = relType.ShortDisplayNameEx.GetString("en");
                    // An empty English short name falls back to the relation's DisplayName.
                    if (fieldDisplayName.Equals(""))
                        fieldDisplayName = relType.DisplayName;

                    multiValue = sourceProp.IsMultivalue;

                    // The field type is derived from the target property, while the field id and
                    // the multi-value flag come from the source property.
                    ptField = (PrimitiveType)pm.TargetPropertyType;

                    // Plugin data points the popup at the relation's target entity type and
                    // property, names nordaza.dms:DisplayName as the display property and sets a
                    // fetch limit of 200; it is stored on the Field as a string.
                    IPluginData pd2 = PluginDataFactory.PluginDataFromString((string)null);
                    pd2.TargetEntityType = relType.TargetEntityType.Identifier;
                    pd2.TargetPropertyType = pm.TargetPropertyType.Identifier;
                    pd2.DisplayProperty = "nordaza.dms:DisplayName";
                    pd2.Fetchlimit = 200;
                    pluginData = pd2.ToString();

                }
                else if (wsDesc is WSPrimitiveDescriptor)
                {
                    PrimitiveDescriptor wsPrimitiveDesc = new PrimitiveDescriptor(wsDesc as WSPrimitiveDescriptor);
                    ptField = wsPrimitiveDesc.PropertyType as PrimitiveType;
                    if (ptField == null)
                    {
                        System.Diagnostics.Trace.WriteLine("GetAttributesFromEntity: ptField == null", "2.LOGSEV");
                        continue;
                    }

                    mandatory = wsPrimitiveDesc.IsMandatory;
                    fieldId = et.Identifier + ":" + ptField.Identifier; //  Example : "Document:market:Country"
                    fieldDisplayName = ptField.ShortDisplayNameEx.GetString("en");
                    multiValue = ptField.IsMultivalue;
                    if (fieldDisplayName.Equals(""))
                        fieldDisplayName = ptField.DisplayName;

                }
                else
                    continue;


                // Relation fields pass true, so date, datetime, double and string targets get
                // popup field types; a null result drops the property.
                IFieldType ift = FieldTypeConvertorECR.GetFieldType(ptField, wsDesc is WSRelationDescriptor);
                if (ift != null)
                {
                    Field aField = new Field(fieldId, fieldDisplayName, ift, mandatory);
                    // A multi-value property allows an unlimited, unlocked count; a single-value
                    // property gets a locked count.
                    aField.CountUnlimited = multiValue;
                    aField.CountLocked = !multiValue;
                    aField.MandatorySemantics = Field.MandatorySemanticsEnum.Primary;

                    if (pluginData != null)
                        aField.PluginData = pluginData;

                    // Builds a script of Field assignments from the primitive's precision, scale
                    // and unit; for a Decimal with Precision 10, Scale 2 and Unit kg it yields
                    // Field.Length = 10;, Field.Scale = 2; and Field.Unit = "kg"; on separate
                    // lines. Any exception leaves InitScript unset, but the field is still added.
                    try // try to init foieldtype with length etc.pp. if possible
                    {
                        string initScript = string.Empty;
                        if (ift is FieldTypeDecimal)
                        {
                            initScript += string.Format("Field.Length = {0};", ptField.Precision) + Environment.NewLine;
                            initScript += string.Format("Field.Scale = {0};", ptField.Scale) + Environment.NewLine;
                        }

                        if (ift is FieldTypeString)
                        {
                            initScript += string.Format("Field.Length = {0};", ptField.Precision) + Environment.NewLine;
                        }

                        if (!string.Empty.Equals(ptField.Unit))
                        {
                            initScript += string.Format("Field.Unit = \"{0}\";", ptField.Unit) + Environment.NewLine;
                        }

                        aField.InitScript = initScript;
                    }
                    catch
                    {
                    }

                    container.Add(aField);
                }
            }
        }
        /// <summary>
        /// Returns the first descriptor whose identifier matches exactly, scanning entity types in
        /// dictionary order, or null if none does. Entity types that are not WS EntityType
        /// instances are skipped and logged with a trace message.
        /// </summary>
        private WSPropertyDescriptor GetWSPropertyDescriptor(string identifier)
        {
            WSPropertyDescriptor found = null;
            foreach (IEntityType et in custModel.DataDictionary.EntityTypes)
            {
                AlraVia.Customization.Model.DataDict.WS.EntityType entityType = et as AlraVia.Customization.Model.DataDict.WS.EntityType;
                if (entityType != null)
                {
                    WSEntityType wsEntityType = entityType.SourceObject as WSEntityType;
                    if (wsEntityType != null && wsEntityType.wsPropDescs != null)
                    {
                        foreach (WSPropertyDescriptor wsdi in wsEntityType.wsPropDescs)
                        {
                            if (wsdi.identifier == identifier)
                            {
                                found = wsdi;
                                break;
                            }
                        }
                    }                    
                }
                else
                {
                    Trace.WriteLine("DmsImport.GetWSPropertyDescriptor_NullReferenceError: entityType variable is null.", "2.LOGSEV");
                }

                // Stops the outer loop once the inner loop has found a match, so the first hit
                // wins.
                if (found != null)
                    break;
            }
            return found;
        }

    }
}
