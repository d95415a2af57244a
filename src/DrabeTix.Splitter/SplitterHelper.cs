using System;
using System.IO;
using System.Reflection;
using DrabeTix.Data.Xml;

namespace DrabeTix.Splitter
{
    /// <summary>
    /// Image preprocessing of the splitter: none (the reference image is delivered), binarized, or
    /// the project's own custom sequence.
    /// </summary>
    public enum ImagingMode
    {
        IPP_NO,
        IPP_BIN,
        IPP_CUSTOM,
        // In ImagingServer mode the image transformer module's (095) imaging project is its IPP file.
        ImagingServer
    }

    /// <summary>
    /// The image variant a processing step makes; each has its own engine project.
    /// </summary>
    public enum ImageProcessMode
    {
        Reference,
        Upright,
        Output,
        CompressToJpeg
    }

    /// <summary>
    /// File names, project locations and page variants shared by the splitter and the image transformer.
    /// </summary>
    public static class SplitterHelper
    {
        public const string StdRecoStarProjectName = "Splitter.rsp";

        public const string JpegCompressRecoStarProjectName = "CompressToJpeg.rsp";

        public static string GetAssemblyDir()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// A rooted project file stays as it is; a name alone is looked for in the base folder, else beside the assembly.
        /// </summary>
        public static string GetIppFileUrl(string projectName, string baseDir)
        {
            if (Path.IsPathRooted(projectName))
                return projectName;
            if (!string.IsNullOrEmpty(baseDir) && File.Exists(Path.Combine(baseDir, projectName)))
                return Path.Combine(baseDir, projectName);
            return Path.Combine(GetAssemblyDir(), projectName);
        }

        /// <summary>
        /// The cache file of one page's variant: source id, variant name and one-based page number.
        /// </summary>
        public static string CreateSplittedFileName(string sourceId, string variantName, string cacheDir, int pageIndex, string sourceType)
        {
            string fileName = string.Format("{0}_{1}_{2}.{3}", sourceId, variantName, pageIndex + 1, sourceType.ToLowerInvariant());
            return Path.Combine(cacheDir, AbbreviateFileName(cacheDir, fileName));
        }

        /// <summary>
        /// Shortens the file name so that the full path stays within the file system's limit.
        /// </summary>
        public static string AbbreviateFileName(string path, string fileName)
        {
            const int maxPath = 259;
            int room = maxPath - Path.Combine(path ?? string.Empty, string.Empty).Length;
            if (fileName.Length <= room || room <= 0)
                return fileName;
            string extension = Path.GetExtension(fileName);
            string name = Path.GetFileNameWithoutExtension(fileName);
            return name.Substring(0, Math.Max(1, room - extension.Length)) + extension;
        }

        /// <summary>
        /// Makes the named image variant of a page, replacing one of the same name.
        /// </summary>
        public static ImageVariantInstance CreatePageImageVariant(PageInstance pageInst, string fileName, string variantName, string sourceType, string producer)
        {
            ImageVariantInstance variant = new ImageVariantInstance(pageInst.OwnerDataPool, VariantSourceInstance.CreateVariantId(pageInst), fileName, sourceType, variantName);
            variant.Producer = producer;
            pageInst.Variants[variantName] = variant;
            return variant;
        }
    }
}
