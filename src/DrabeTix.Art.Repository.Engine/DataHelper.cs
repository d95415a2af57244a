/*
 * Reads and writes small text values (description, state, document id, row type) kept as children
 * of an "ART" node under data pool documents and fields. It also derives a document name, a raw
 * field value and a position string from a sample, and GZip-compresses buffers behind a 4-byte
 * length prefix. Every setter goes through SetArtSubNodeText, which needs the ART node to exist
 * already unless createArtNode is true. Every getter goes through GetArtSubNodeText, which returns
 * "" when either node is missing. Decompress reads the prefix that Compress writes, so buffers
 * must pass through the pair together.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DrabeTix.Data.Xml;
using System.Drawing;
using System.IO;
using System.IO.Compression;

namespace DrabeTix.Art.Repository.Engine
{
  public static class DataHelper
  {
    public const string NodeNameArt = "ART";
    public const string NodeNameDescription = "Description";
    public const string NodeNameDocumentId = "DocumentId";
    public const string NodeNameRowType = "Type";
    public const string NodeNameState = "State";

    /// <summary>
    /// Gets the document name out of the referenced images of a given document.
    /// </summary>
    public static string GetDocumentName(DrabeTix.Data.Xml.Document doc)
    {
      // Stays empty when the document has no sources; otherwise only the first source decides the
      // name.
      string documentName = "";
      // Determine name of sample document
      if (doc.Sources != null && doc.Sources.Count > 0)
      {
        ImageSource source = (ImageSource)doc.Sources[0];
        if (source.PageInstance != null)
        {
          documentName = source.PageInstance.Origin.Id;
        }
        else
        {
          documentName = source.Id;
        }
      }
      return documentName;
    }

    /// <summary>
    /// Gets the field value.
    /// </summary>
    /// <param name="field">DataPool Field</param>
    public static string GetFieldValue(Field field)
    {
      string fieldValue = "";
      // A "__RawValue" annotation takes precedence over the field's own Value.
      if (field.Annotations.Count > 0 && field.Annotations["__RawValue"] != null)
      {
        fieldValue = ((DataNode)field.Annotations["__RawValue"]).Value;
      }
      else
      {
        fieldValue = field.Value;
      }
      // Tabs become spaces, so the returned value never contains a tab character.
      fieldValue = fieldValue.Replace("\t", " ");
      return fieldValue;
    }

    /// <summary>
    /// Make a string out of the Position of a field.
    /// </summary>
    /// <param name="field">The field.</param>
    public static string GetZoneString(Field field)
    {
      int pageNr = DeterminePageNumber(field);
      Rectangle rect = field.Zone;
      // The order is left, width, top, height, page, the same order TransformPositionStringToZone
      // parses; a zone (10,20,100,30) on the third source gives "10 100 20 30 2".
      return string.Format("{0} {1} {2} {3} {4}", rect.Left, rect.Width, rect.Top, rect.Height, pageNr);
    }

    /// <summary>
    /// Determine the page number of the sample source. <remarks>In the Repository we need the page number, not the source number.</remarks>
    /// </summary>
    /// <param name="field">A field of a sample document.</param>
    public static int DeterminePageNumber(Field field)
    {
      // Stays -1 when the field has no source or its first source's Guid matches none of the
      // parent document's sources; otherwise it is the zero-based index in that collection.
      int pageNr = -1;
      if (field.Sources != null && field.Sources.Count > 0)
      {
        SourceCollection sources = field.ParentDocument.Sources;
        for (int iPage = 0; iPage < sources.Count; iPage++)
        {
          if (sources[iPage].Guid == field.Sources[0].Guid)
          {
            pageNr = iPage;
            break;
          }
        }
      }
      return pageNr;
    }

    public static string GetDescription(Document doc)
    {
      return GetArtSubNodeText(NodeNameDescription, doc);
    }

    public static void SetDescription(Document doc, string name)
    {
      SetArtSubNodeText(NodeNameDescription, doc, name, false);
    }

    public static string GetState(Document doc)
    {
      return GetArtSubNodeText(NodeNameState, doc);
    }

    public static void SetState(Document doc, string name)
    {
      SetArtSubNodeText(NodeNameState, doc, name, false);
    }

    public static RowType? GetRowType(Field row)
    {
      string rowType = GetArtSubNodeText(NodeNameRowType, row);
      // Empty text means the ART node or subnode is missing; Enum.Parse throws on text that is not
      // a RowType member name.
      if (rowType.Length > 0)
      {
        return (RowType)Enum.Parse(typeof(RowType), rowType);
      }
      else
      {
        return null;
      }
    }

    public static void SetRowType(Field row, RowType rowType, bool createArtNode)
    {
      SetArtSubNodeText(NodeNameRowType, row, rowType.ToString(), createArtNode);
    }

    public static string GetArtSubNodeText(string subNodeName, DataNode node)
    {
      string subNodeText = "";
      if (node != null)
      {
        DataNode nodeArt = (DataNode)node.SelectSingleNode(NodeNameArt);
        if (nodeArt != null)
        {
          DataNode subNode = (DataNode)nodeArt.SelectSingleNode(subNodeName);
          if (subNode != null)
          {
            subNodeText = subNode.Text;
          }
        }
      }
      return subNodeText;
    }

    /// <summary>
    /// A null subNodeText removes the subnode, and any other text updates it or adds it. Without an
    /// ART node and with createArtNode false, the call silently does nothing.
    /// </summary>
    public static void SetArtSubNodeText(string subNodeName, Field field, string subNodeText, bool createArtNode)
    {
      if (createArtNode)
      {
        CreateArtNode(field);
      }
      DataNode nodeArt = (DataNode)field.SelectSingleNode(NodeNameArt);
      if (nodeArt != null)
      {
        DataNode subNode = (DataNode)nodeArt.SelectSingleNode(subNodeName);
        if (subNodeText == null)
        {
          if (subNode != null)
          {
            nodeArt.ChildNodes.Remove(subNode);
          }
        }
        else
        {
          if (subNode != null)
          {
            subNode.Text = subNodeText;
          }
          else
          {
            subNode = new DataNode(field.OwnerDataPool, subNodeName);
            subNode.Text = subNodeText;
            nodeArt.ChildNodes.Add(subNode);
          }
        }
      }
    }

    public static void CreateArtNode(DataNode node)
    {
      // Adds ART only when absent, so repeated calls never create duplicates.
      DataNode nodeArt = (DataNode)node.SelectSingleNode(NodeNameArt);
      if (nodeArt == null)
      {
        nodeArt = new DataNode(node.OwnerDataPool, NodeNameArt);
        node.ChildNodes.Add(nodeArt);
      }
    }

    public static int? GetDocumentId(Document doc)
    {
      string documentId = GetArtSubNodeText(NodeNameDocumentId, doc);
      // int.Parse throws on non-numeric text instead of returning null.
      if (documentId.Length > 0)
      {
        return int.Parse(documentId);
      }
      else
      {
        return null;
      }
    }

    public static void SetDocumentId(Document doc, int documentId)
    {
      SetDocumentId(doc, documentId, false);
    }

    public static void SetDocumentId(Document doc, int documentId, bool createArtNode)
    {
      SetArtSubNodeText(NodeNameDocumentId, doc, documentId.ToString(), createArtNode);
    }

    /// <summary>
    /// Compresses the specified buffer.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    public static byte[] Compress(byte[] buffer)
    {
      MemoryStream ms = new MemoryStream();
      // leaveOpen is true so disposing the GZip stream flushes the compressed bytes while ms stays
      // readable below.
      using (GZipStream gzipStream = new GZipStream(ms, CompressionMode.Compress, true))
      {
        gzipStream.Write(buffer, 0, buffer.Length);
      }

      ms.Position = 0;
      byte[] compressedData = new byte[ms.Length];
      ms.Read(compressedData, 0, compressedData.Length);

      // The layout is the 4-byte original length (BitConverter, machine byte order) followed by
      // the GZip data; 1000 bytes compressing to 200 give a 204-byte result whose prefix holds
      // 1000.
      byte[] gzBuffer = new byte[compressedData.Length + 4];
      System.Buffer.BlockCopy(compressedData, 0, gzBuffer, 4, compressedData.Length);
      System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
      return gzBuffer;
    }

    /// <summary>
    /// Decompresses the specified buffer.
    /// </summary>
    /// <param name="compressedBuffer">The compressed buffer.</param>
    public static byte[] Decompress(byte[] compressedBuffer)
    {
      using (MemoryStream memoryStream = new MemoryStream())
      {
        // The prefix sizes the output buffer, so a buffer not produced by Compress yields a wrong
        // size or an exception.
        int originalLength = BitConverter.ToInt32(compressedBuffer, 0);
        memoryStream.Write(compressedBuffer, 4, compressedBuffer.Length - 4);
        byte[] buffer = new byte[originalLength];
        // Writing left the position at the end; rewinding lets GZipStream read from the first
        // compressed byte.
        memoryStream.Position = 0;
        using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
        {
          int offset = 0;
          int bytesRead;
          // Read may return fewer bytes than asked, so the loop continues until the buffer is full
          // or the stream ends; an early end leaves the remaining bytes zero.
          while (offset < buffer.Length && (bytesRead = gZipStream.Read(buffer, offset, buffer.Length - offset)) > 0)
          {
            offset += bytesRead;
          }
        }
        return buffer;
      }
    }
  }
}
