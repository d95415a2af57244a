namespace BELRAVEL.Data.Provider.Converter.DrabeTix
{
  using System;
  using System.IO;
  using System.IO.Compression;
  using System.Xml;
  using BELRAVEL.Data.Crypt;
  using BELRAVEL.Runtime;

  /// <summary>
  /// ImageData.
  /// </summary>
  public class ImageData
  {
    #region Fields
    
    /// <summary>
    /// Element name of the image data. 
    /// </summary>
    public static readonly string BELRAVELImageDataElementName = "sceimagedata";
    
    #endregion

    #region Methods (2)
    // Public Methods (2) 
    
    /// <summary>
    /// Save image data to the DrabeTix result. 
    /// </summary>
    /// <param name="cryptedResult">Conversion result. </param>
    /// <param name="imageData">The image data to store. </param>
    /// <returns>Converted result. </returns>
    public static MemoryStream Save(byte[] cryptedResult, byte[] imageData)
    {
      MemoryStream memory = new MemoryStream(cryptedResult);
      memory.Position = 0;

      uint lenght = (uint)memory.Length;
      // DecryptNoCheck returns null when it cannot decrypt. In that case the input is returned as
      // it was, without the image.
      MemoryStream crypted = Crypter.DecryptNoCheck(memory, ref lenght);
      if (crypted != null)
      {
        XmlDocument resultDoc = new XmlDocument();
        resultDoc.Load(crypted);

        XmlElement element = resultDoc.CreateElement(BELRAVELImageDataElementName);
        // The whole image is embedded as Base64, so the result grows by about 4/3 of the image
        // size. For example, a 3 MB image adds about 4 MB.
        element.InnerText = Convert.ToBase64String(imageData);
        resultDoc.DocumentElement.AppendChild(element);

        MemoryStream stream = new MemoryStream();
        resultDoc.Save(stream);
        stream.Position = 0;

        lenght = (uint)stream.Length;
        // The returned stream comes from Crypt. Callers take ToArray, so its Position does not
        // matter.
        memory = Crypter.Crypt(stream, ref lenght);
      }

      return memory;
    }

    /// <summary>
    /// DrabeTix Load image data from the result. 
    /// </summary>
    /// <param name="drabetixResult">Conversion result. </param>
    /// <param name="dic">Image information as auxiliary information. </param>
    /// <param name="fileName">File name. </param>
    /// <returns>Loaded image data stream. </returns>
    public static MemoryStream Load(byte[] drabetixResult, System.Collections.IDictionary dic, out string fileName)
    {
      fileName = null;

      MemoryStream memory = new MemoryStream(drabetixResult);
      MemoryStream decrypted = null;
      // Both plain and encrypted results are accepted.
      if (Crypter.IsCrypted(memory))
      {
        uint lenght = (uint)memory.Length;
        decrypted = Crypter.DecryptNoCheck(memory, ref lenght);
      }
      else
      {
        decrypted = memory;
      }

      if (decrypted == null)
      {
        return null;
      }

      XmlDocument resultDoc = new XmlDocument();
      resultDoc.Load(decrypted);

      string imageData = null;
      // The search covers any depth. An embedded image takes priority over the image in the
      // dictionary and over the file name in the result.
      XmlNode node = resultDoc.SelectSingleNode("//" + ImageData.BELRAVELImageDataElementName);
      if (node != null)
      {
        imageData = node.InnerText;
      }
      else if (dic.Contains(CreateDocument.ImageDataEntry))
      {
        imageData = Convert.ToBase64String((byte[])dic[CreateDocument.ImageDataEntry]);
      }
      else
      {
        // This absolute-style path is evaluated from the document node, so it only matches when
        // the root element is <drabetix>.
        node = resultDoc.SelectSingleNode(@"drabetix/result/image/name");
        if (node != null)
        {
          //Destinations of a path holding the image data is expressed as an environment variable.
          string tempFile = BELRAVEL.Environment.ExpandEnvironmentVariables(node.InnerText);

          //The conversion product, if the image file to be converted were generated in dokujob and continue with that D-SCAN,
          //Because the file path is directly entered in the official document, but the designation of the file path written in the DrabeTix official document It is a standard,
          //It is difficult to handle a file that can not be read from D-SCAN , therefore, it is replaced with the value that can be converted.
          if (!File.Exists(tempFile))
          {
            // dic was already dereferenced above, so this null check can never fail here.
            if (dic != null)
            {
              if (dic.Contains(CreateDocument.SourceFileNameEntry))
              {
                //Environment variables are considered not to be included,
                //Changed to tiff file in the same folder as the source file.
                string filePath = (string)dic[CreateDocument.SourceFileNameEntry];
                string parentDir = Path.GetDirectoryName(filePath);
                string itemName = Path.GetFileName(tempFile);
                tempFile = Path.Combine(parentDir, itemName);

                //If it does not exist, replace with tiff of the same name (.tif when conversion file is .rfl version 2)
                if (!File.Exists(tempFile))
                {
                  // The source file's name is kept and only its extension is swapped. For example,
                  // C:\\in\\a.rfl with image x.tif gives C:\\in\\a.tif.
                  tempFile = Path.ChangeExtension(filePath, Path.GetExtension(tempFile));
                }

                //If not, use ExceptionImage.tif.
                if (!File.Exists(tempFile))
                {
                  tempFile = Path.Combine(parentDir, "ExceptionImage.tif");
                }
              }
            }
          }

          if (File.Exists(tempFile))
          {
            FileInfo info = new FileInfo(tempFile);
            using (FileStream writer = info.OpenRead())
            {
              byte[] imageDataByte = new byte[writer.Length];
              writer.Read(imageDataByte, 0, Convert.ToInt32(writer.Length));

              imageData = Convert.ToBase64String(imageDataByte);
            }

            // fileName is only set when the image was read from disk.
            fileName = tempFile;
          }
        }
      }

      if (imageData == null)
      {
        return null;
      }

      return new MemoryStream(Convert.FromBase64String(imageData));
    }
    
    #endregion
  }
}
