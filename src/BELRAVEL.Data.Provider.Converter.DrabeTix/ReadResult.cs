namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
  using System;
  using System.IO;
  using System.IO.Compression;
  using System.Text;
  using System.Xml;
  using BELRAVEL.Data.Crypt;
  using BELRAVEL.Data.Xml.Document;
  using BELRAVEL.Security;

  /// <summary>
  /// Read the result of the conversion. 
  /// </summary>
  public class ReadResult : IConvertDocument
  {
    /// <summary>
    /// At the moment, under any circumstances .(Because, it seems that TextReader has come off the market,)
    /// </summary>
    public bool Available
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Convert the returned packages of DrabeTix into page format information that BELRAVEL can treat. 
    /// </summary>
    /// <param name="drabetixResult">DrabeTix conversion parcel. </param>
    /// <param name="dic">If either information necessary for conversion is specified. </param>
    /// <returns>BELRAVEL conversion document. </returns>
    [ExecutionAccessAttribute]
    public object[] Convert(byte[] drabetixResult, System.Collections.IDictionary dic)
    {
      TextProposal textProposal = null;
      TextMeta textMeta = null;
      // CreateText must run before GetImageData to fill the out values. Both read the same input
      // bytes on their own.
      TextRaw textRaw = CreateText(drabetixResult, out textProposal, out textMeta);
      Page page = new Page();

      string fileName = null;
      byte[] imageData = this.GetImageData(drabetixResult, dic, out fileName);
      if (imageData != null)
      {
        page.Image.Data.Data = imageData;
      }

      if (fileName != null)
      {
        page.FileName = fileName;
      }

      if (textProposal != null)
      {
        page.Text.Proposal.CopyFrom(textProposal);
      }
      if (textMeta != null)
      {
        page.Text.MetaInformation.CopyFrom(textMeta);
      }
      page.Text.Raw.CopyFrom(textRaw);

      // Only the inner XML of the page element is returned, without the page element itself.
      return new object[] { (page as BELRAVEL.Data.Xml.InternalXmlElement).Element.InnerXml };
    }

    /// <summary>
    /// Generate base64 character strings to be given to the text in page storage.
    /// </summary>
    /// <param name="drabetixResult">DrabeTix Packages. </param>
    /// <param name="textProposal">Text to be a proposal. </param>
    /// <param name="textMeta">Text in storing meta information. </param>
    /// <returns>The raw text.</returns>
    private TextRaw CreateText(byte[] drabetixResult, out TextProposal textProposal, out TextMeta textMeta)
    {
      textProposal = null;
      textMeta = null;

      TextRaw textRaw = new TextRaw();

      // The stream is read-only. Each reader below reads from the same decrypted stream, so each
      // is assumed to set its own position.
      using (MemoryStream mem = new MemoryStream(drabetixResult, false))
      {
        //Confirmation of whether the conversion result is encrypted and decrypt it if it is encrypted.
        MemoryStream decrypted = null;
        if (Crypter.IsCrypted(mem))
        {
          uint lenght = (uint)mem.Length;
          decrypted = Crypter.DecryptNoCheck(mem, ref lenght);
        }
        else
        {
          decrypted = mem;
        }

        //A null value indicates the decryption failed.
        if (decrypted != null)
        {
          Encoding encoding;

          string parcel = this.ConvertLines(decrypted, out encoding);
          // An empty line result means no proposal and no meta data are produced. The TextRaw is
          // returned empty, not null.
          if (parcel != null && parcel != string.Empty)
          {
            textRaw.Data = parcel;
            // BodyName is the encoding's mail-body name, for example "utf-8".
            textRaw.Encoding = encoding.BodyName;

            string proposal = this.ConvertDataTypes(decrypted, out encoding);
            if (proposal != null && proposal != string.Empty)
            {
              textProposal = new TextProposal();
              textProposal.Data = proposal;
              textProposal.Encoding = encoding.BodyName;
            }

            // Meta information is produced whenever there is line text, even when there is no
            // proposal.
            textMeta = new DrabeTixResultReader().GetMetaInformation(decrypted);
          }
        }
      }

      return textRaw;
    }

    /// <summary>
    /// Acquire image data.
    /// </summary>
    /// <param name="drabetixResult">DrabeTix package. </param>
    /// <param name="fileName">File name. </param>
    /// <param name="dic">Image information as auxiliary information. </param>
    /// <returns>Delivering image data in byte form. </returns>
    private byte[] GetImageData(byte[] drabetixResult, System.Collections.IDictionary dic, out string fileName)
    {
      //Image information is acquired.
      MemoryStream imageStream = ImageData.Load(drabetixResult, dic, out fileName);
      if (imageStream == null)
      {
        return null;
      }

      imageStream.Position = 0;
      return imageStream.ToArray();
    }

    /// <summary>
    /// From the converted parcel, OCR letter strings are accessed and encoded information is output.
    /// </summary>
    /// <param name="decrypted">Converted parcel. </param>
    /// <param name="encoding">Encoding information. </param>
    /// <returns>OCR character string. </returns>
    private string ConvertLines(MemoryStream decrypted, out Encoding encoding)
    {
      DrabeTixResultReader reader = new DrabeTixResultReader();
      MemoryStream linesStream = reader.ReadLines(decrypted, out encoding);
      // The lines are encrypted before Base64 encoding, so the stored text is never plain.
      return CryptBase64(linesStream);
    }

    /// <summary>
    /// Extract correction propose from conversion product.
    /// Only when the attribute value of the location of the OCR character string in the OCR character string is saved as "Yes", it can be used to correct,
    /// And if everything is stored OCR character string, separated mbodytext is included in actual text storage will be sent.
    /// </summary>
    /// <param name="decrypted">Converted parcel. </param>
    /// <param name="encoding">Encoding information. </param>
    /// <returns>A correction candidate. </returns>
    private string ConvertDataTypes(MemoryStream decrypted, out Encoding encoding)
    {
      DrabeTixResultReader reader = new DrabeTixResultReader();
      MemoryStream proposalStream = reader.ReadDataTypes(decrypted, out encoding);
      return CryptBase64(proposalStream);
    }

    /// <summary>
    /// Handle the specified MemeoryStream as Base64.
    /// </summary>
    /// <param name="stream">Converted MemeoryStream. </param>
    /// <returns>The byte array described in Base64. </returns>
    private string CryptBase64(MemoryStream stream)
    {
      uint length = (uint)stream.Length;
      // The length is the size of the whole stream. The current position is left to Crypt.
      return System.Convert.ToBase64String(Crypter.Crypt(stream, ref length).ToArray());
    }
  }
}
