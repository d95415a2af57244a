/*
 * Helpers for a data pool and its XML documents: copying a pool, reaching its first document,
 * filling documents and table rows with schema structure, and swapping a pool's document for one
 * of another schema type. Schema lookup goes level by level. A document is matched by name among
 * the schema root's children. A field is matched among the children of its document type, or of
 * the row type when it sits in a table row. A row takes the first child of its owning field's
 * type. Each lookup gives null as soon as a level is missing, and callers then skip their work.
 */
using System;
using System.Collections.Generic;

using DrabeTix.Data.Xml.Design.Utility;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Design
{
  /// <summary>
  /// 对数据池，具体来说，是数据池中最重要的对象：XML 文档的操作，每个数据池总是有一个或多个 XML 文档的。
  /// </summary>
  public static class DataPoolUtil
  {

    /// <summary>
    /// 将数据池保存成字节流，再从字节流中读入。
    /// </summary>
    public static DataPool Copy(DataPool pool)
    {
      DataPool copy = new DataPool ();
      using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
      {
        // The copy is built by loading the bytes that Save wrote, not from the source pool's node
        // objects.
        pool.Save(stream);
        stream.Flush();
        // Save leaves the stream positioned at its end, so it must be rewound or Load would read
        // nothing.
        stream.Position = 0;
        copy.Load(stream);
        return copy;
      }
    }

    /// <summary>
    /// 数据池中的文档数量
    /// </summary>
    public static int GetDocumentCount(DataPool pool)
    {
      Guard.ArgumentNotNull(pool, "pool");
      // A pool without a root node counts as empty, so GetFirstDocument throws EmptyPoolException
      // for it.
      if (pool.RootNode == null)
        return 0;
      return pool.RootNode.Documents.Count;
    }

    /// <summary>
    /// 获得数据池中的第一个XML 文档。
    /// </summary>
    public static Document GetFirstDocument(DataPool pool)
    {
      Guard.ArgumentNotNull(pool, "pool");
      if (GetDocumentCount(pool) > 0)
      {
        return pool.RootNode.Documents[0];
      }
      else
      {
        throw new EmptyPoolException();
      }
    }

    /// <summary>
    /// 按照Data Schema 为XML 文档的所有节点赋上一些值，如文档、字段或表格行应有的数值类型。
    /// 所有的数据在创建时都没有数值类型，当为文档赋一个数值类型时就将整个文档按照 Data Schema的结构为文档的所有节点赋上该数值类型和相应的值。
    /// </summary>
    public static void ComleteData(DataSchema schema, Document document)
    {
      Guard.ArgumentNotNull(schema, "schema");
      Guard.ArgumentNotNull(document, "document");
      SchemaItem si = GetSchemaItem(schema, document);
	  //完成文档的DataState 的创建。
      if (si != null)
      {
        // A document whose name has no schema entry, or whose entry has an empty BaseType, is left
        // unchanged.
        schema.CompleteData(document, si.BaseType, DataState.New);
      }
    }


    /// <summary>
    /// 完成表格行的创建。
    /// </summary>
    public static void ComleteData(DataSchema schema, TableRow row)
    {
      Guard.ArgumentNotNull(schema, "schema");
      Guard.ArgumentNotNull(row, "row");
      SchemaItem si = GetSchemaItem(schema, row);
      if (si != null)
      {
        schema.CompleteData(row, si.BaseType, DataState.New);
      }
    }

    /// <summary>
    /// 获得Data node节点所属于的XML 文档。
    /// </summary>
    public static Document GetDocument(IDataNode dataNode)
    {
	//可能有table。
      while (dataNode != null && !(dataNode is DrabeTix.Data.Xml.Document))
      {
        // Climbs parent links, possibly through table rows and their fields, until a Document is
        // found. It returns null for a node outside any document.
        dataNode = dataNode.ParentNode;
      }
      return dataNode as Document;
    }

    /// <summary>
    /// 用一个新Document 类型的XML 文档替换原数据池中的Unknown类型的文档，如果没有则创建。
    /// </summary>
    public static DataPool ChangeToValidDocumentType(DataSchema schema, DataPool oldPool)
    {
      Guard.ArgumentNotNull(schema, "schema");
      Guard.ArgumentNotNull(oldPool, "oldPool");

	  //数据池已经含有非Unknown类型的文档，则不用替换整个数据池。
      if (oldPool.Name != null && String.Compare(oldPool.Name, "Unknown", true) != 0)
      {
        // Only a pool whose Name is set and is not "Unknown" (compared ignoring case) is kept. A
        // null Name also goes on to replacement.
        return oldPool;
      }
      else
      {
    	  //遍历DataSchema的所有文档类型，用第一个可转换的非Unknown类型作为新的文档类型。
        foreach (SchemaItem psi in schema.RootType.Children)
        {
          // Entries are tried in schema order, and the first for which ChangeDocumentType returns
          // a pool wins. If none does, the old pool is returned unchanged.
          if (String.Compare(psi.Name, "Unknown", true) != 0)
          {
              DataPool newPool = ChangeDocumentType(schema, oldPool,
                                                   psi.BaseType,psi.Name);
              if (newPool != null)
              {
                return newPool;
              }
          }
        }
        return oldPool;
      }
    }

    /// <summary>
    /// 用新的文档类型替换数据池中的XML 文档。
    /// </summary>
    public static DataPool ChangeDocumentType(DataSchema schema, DataPool oldPool, string newDocumentType, string newDocumentTypeName)
    {
      Guard.ArgumentNotNull(schema, "schema");
	//遍历schema 的第一层节点
      foreach (SchemaItem si in schema.RootType.Children)
      {
          //基类和名称都与传进来的相同
    	  if (si.BaseType == newDocumentType && si.Name == newDocumentTypeName)
          {
			//得到默认的第一个文档。	
          	Document doc = GetFirstDocument (oldPool);
    	  	//新建立一个数据池。
            DataPool newPool = new DataPool ();
            //在这个新的数据池中建立一个指定类型的文档节点。
            Document newDoc = new Document (newPool, newDocumentTypeName);
            
			
			//文档中数据的状态
            schema.CompleteData(newDoc, 
                            newDocumentType, DataState.New);
            
              //将文档加入到数据池中。
              newPool.RootNode.Documents.Add(newDoc);

			 //把旧文档中的图片信息，拷贝到新文档中。
              foreach (ImageSource imageSource in doc.Sources)
              {
                // Each image source is passed through newPool.ImportNode, and the imported node is
                // what gets added to the new document.
                newDoc.Sources.Add(newPool.ImportNode(imageSource));
              }

              //获取原文档中的字段记录，如果新Doc中的字段名包含原Doc中的字段名，则拷贝过来.
              //否则，原生数据留在文档所在的数据池中，其字段记录不会被拷贝。
              foreach (Field field in GetFirstDocument(oldPool).Fields)
              {
                  Field newField = GetField(field.Name, newDoc.Fields);
                  // A field is carried over only when the completed new document already has a
                  // field with the same name and the same runtime class. The imported old field
                  // takes that field's index, which keeps the schema order, and the placeholder is
                  // removed. Old fields with no such match are dropped.
                  if (newField != null && field.GetType().Equals(newField.GetType()))
                  {
                      Field newFieldImport = (Field)newPool.ImportNode(field);
                      newDoc.Fields.Insert(newDoc.Fields.IndexOf(newField), newFieldImport);
                      newDoc.Fields.Remove(newField);
                  }

              }
              
              // The first schema item matching both BaseType and name ends the search. Null is
              // returned when no item matches both.
              return newPool;
          }
    	  }
      //未找到指定的文档类型。
      return null;
    }

    /// <summary>
    /// Case-sensitive linear search that returns the first field with that name, or null.
    /// </summary>
    public static Field GetField(string name, FieldCollection fieldCollection)
    {
        foreach (Field field in fieldCollection) 
        {
            if (field.Name.Equals(name))
            {
                return field;
            }
        }

        return null;
    }

    private static SchemaItem GetSchemaItem(DataSchema schema, Document document)
    {
      Guard.ArgumentNotNull(schema, "schema");
      Guard.ArgumentNotNull(document, "document");

      foreach (SchemaItem si in schema.RootType.Children)
      {
        if (si.Name.Equals(document.Name))
        {
          // The first name match decides, even when its BaseType is empty and the result is null.
          return string.IsNullOrEmpty(si.BaseType) ? null : si;
        }
      }
      return null;
    }

    /// <summary>
    /// 获得指定Field 的在Schema中关联的数据类型。
    /// </summary>
    public static SchemaItem GetSchemaItem(DataSchema schema, Field field)
    {
        Guard.ArgumentNotNull(schema, "schema");
        Guard.ArgumentNotNull(field, "field");

        //以第一个文档类型为基类，找到文档中的某一字段。
        Document doc = GetDocument(field);
        if (doc == null)
        {
            return null;
        }
        SchemaItem docSchema = GetSchemaItem(schema, doc);
        if (docSchema == null)
        {
            return null;
        }
        // The base type of the document's schema item is what lists the document's fields as
        // children.
        SchemaItem docType = docSchema.GetBaseType();
        if (docType == null)
        {
            return null;
        }

        //如果是字段，表格行。
        if (!(field.ParentNode is TableRow)) // Field default type is Field
        {
            // Top-level field: it is matched by name among the document type's children.
            foreach (SchemaItem si in docType.Children)
            {
                if (si.Name.Equals(field.Name))
                {
                    return string.IsNullOrEmpty(si.BaseType) ? null : si;
                }
            }
        }
        else // Table's ParentNode is a TableRow
        {
            //如果父节点是table，获得父节点數據類型
            TableRow tableRow = (TableRow)field.ParentNode;

            // Field inside a table row: the row's type comes from the field that owns the row,
            // which recurses back into this method one level up.
            SchemaItem tablePSI = GetSchemaItem(schema, tableRow);
            if (tablePSI == null)
            {
                return null;
            }
            SchemaItem tableType = tablePSI.GetBaseType();
            if (tableType != null)
            {
                foreach (SchemaItem si in tableType.Children)
                {
                    if (si.Name.Equals(field.Name))
                    {
                        return string.IsNullOrEmpty(si.BaseType) ? null : si;
                    }
                }

            }
        }
        return null;
    }
      private static SchemaItem GetSchemaItem(DataSchema schema, TableRow row)
      {
        Guard.ArgumentNotNull(schema, "schema");
        Guard.ArgumentNotNull(row, "row");

        // A row's schema item is taken as the first child of its owning field's base type. A field
        // type with no children gives null.
        Field field = row.ParentNode as Field;
        if (field == null)
        {
          return null;
        }
        SchemaItem fieldPSI = GetSchemaItem(schema, field);
        if (fieldPSI == null)
        {
          return null;
        }
        SchemaItem fieldType = fieldPSI.GetBaseType();
        if (fieldType == null)
        {
          return null;
        }
        if (fieldType.Children.Count <= 0)
        {
          return null;
        }
        return fieldType.Children[0];
      }


    }

   }
