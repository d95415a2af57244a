/*
 * Maps a file-type key, such as a bare extension like "png", to a MIME type string through a fixed
 * table that is filled once when an instance is built. Keys compare without regard to case. Any
 * key not in the table, the empty string included, yields the generic binary type
 * application/octet-stream. The attachment code calls Map with each source's type to set that
 * attachment's MIME type. A small path helper and its separator table sit alongside the lookup but
 * take no part in Map.
 */
namespace DrabeTix.Modules.ImageToPdf
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// MIME type mapper.
    /// </summary>
    public class MimeMapper
    {
        // The dictionary of MIME types.
        private Dictionary<string, string> mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Each instance fills its own table through Init, because mappings is an instance field;
        /// every MimeMapper therefore holds a full copy of all entries.
        /// </summary>
        public MimeMapper()
        {
            // Init runs exactly once here. Because it uses Dictionary.Add, calling the public Init
            // again on the same instance throws ArgumentException at its first key, "323", which
            // is already present.
            this.Init();
        }

        /// <summary>
        /// Looks the key up exactly as passed, with no dot stripped and no path parsed. So "pdf"
        /// gives application/pdf, while ".pdf" or "report.pdf" fall through to
        /// application/octet-stream. A null key makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public string Map(string sourceType)
        {
            // Out target for TryGetValue; it is only read when the lookup succeeds.
            string mimeType;

            // The table's comparer is OrdinalIgnoreCase, so "PNG", "Png" and "png" all find the
            // same entry, and culture plays no part in the match.
            if (this.mappings.TryGetValue(sourceType, out mimeType))
            {
                return mimeType;
            }

            // Fallback for any key that is not listed. Several listed keys, such as bin, exe and
            // csv, map to this same value, so the result alone cannot tell a listed binary type
            // from an unknown key.
            return "application/octet-stream";
        }

        /// <summary>
        /// Fills the table with one entry per key. Every key must be unique under case-insensitive
        /// comparison, since Add throws ArgumentException on a duplicate and that exception would
        /// also surface from the constructor. Keys are bare extensions without a leading dot; some,
        /// such as "dll.config", contain an inner dot.
        /// </summary>
        public void Init()
        {
            // Entries are kept in alphabetical order of key, ignoring case, which makes a
            // duplicate easy to spot before it triggers the Add exception.
            this.mappings.Add("323", "text/h323");
            // Explicit octet-stream entries like this one return the same value Map gives for an
            // unknown key, so they do not change Map's output.
            this.mappings.Add("aaf", "application/octet-stream");
            this.mappings.Add("aca", "application/octet-stream");
            this.mappings.Add("accdb", "application/msaccess");
            this.mappings.Add("accde", "application/msaccess");
            this.mappings.Add("accdt", "application/msaccess");
            this.mappings.Add("acx", "application/internet-property-stream");
            this.mappings.Add("afm", "application/octet-stream");
            // ai, eps and ps all point to application/postscript. Several keys may share one
            // value; only the keys must be unique.
            this.mappings.Add("ai", "application/postscript");
            // aif uses audio/x-aiff while aifc and aiff use audio/aiff, so near-identical keys do
            // not always map to the same string.
            this.mappings.Add("aif", "audio/x-aiff");
            this.mappings.Add("aifc", "audio/aiff");
            this.mappings.Add("aiff", "audio/aiff");
            // Keys are not limited to short extensions; whole words such as "application",
            // "deploy" and "manifest" are valid keys too.
            this.mappings.Add("application", "application/x-ms-application");
            this.mappings.Add("art", "image/x-jg");
            this.mappings.Add("asd", "application/octet-stream");
            this.mappings.Add("asf", "video/x-ms-asf");
            this.mappings.Add("asi", "application/octet-stream");
            this.mappings.Add("asm", "text/plain");
            this.mappings.Add("asr", "video/x-ms-asf");
            this.mappings.Add("asx", "video/x-ms-asf");
            this.mappings.Add("atom", "application/atom+xml");
            this.mappings.Add("au", "audio/basic");
            this.mappings.Add("avi", "video/x-msvideo");
            this.mappings.Add("axs", "application/olescript");
            this.mappings.Add("bas", "text/plain");
            this.mappings.Add("bcpio", "application/x-bcpio");
            this.mappings.Add("bin", "application/octet-stream");
            // bmp and dib share image/bmp.
            this.mappings.Add("bmp", "image/bmp");
            this.mappings.Add("c", "text/plain");
            this.mappings.Add("cab", "application/octet-stream");
            this.mappings.Add("calx", "application/vnd.ms-office.calx");
            this.mappings.Add("cat", "application/vnd.ms-pki.seccat");
            this.mappings.Add("cdf", "application/x-cdf");
            this.mappings.Add("chm", "application/octet-stream");
            this.mappings.Add("class", "application/x-java-applet");
            this.mappings.Add("clp", "application/x-msclip");
            this.mappings.Add("cmx", "image/x-cmx");
            this.mappings.Add("cnf", "text/plain");
            this.mappings.Add("cod", "image/cis-cod");
            this.mappings.Add("cpio", "application/x-cpio");
            this.mappings.Add("cpp", "text/plain");
            this.mappings.Add("crd", "application/x-mscardfile");
            this.mappings.Add("crl", "application/pkix-crl");
            this.mappings.Add("crt", "application/x-x509-ca-cert");
            this.mappings.Add("csh", "application/x-csh");
            this.mappings.Add("css", "text/css");
            // csv is listed with application/octet-stream, so Map answers for it exactly as for an
            // unlisted key.
            this.mappings.Add("csv", "application/octet-stream");
            this.mappings.Add("cur", "application/octet-stream");
            this.mappings.Add("dcr", "application/x-director");
            this.mappings.Add("deploy", "application/octet-stream");
            this.mappings.Add("der", "application/x-x509-ca-cert");
            this.mappings.Add("dib", "image/bmp");
            this.mappings.Add("dir", "application/x-director");
            this.mappings.Add("disco", "text/xml");
            this.mappings.Add("dll", "application/x-msdownload");
            // A key with an inner dot matches only when the caller passes the full compound string
            // "dll.config". Map does not split on dots, so "config" alone is not found.
            this.mappings.Add("dll.config", "text/xml");
            this.mappings.Add("dlm", "text/dlm");
            // The legacy Word keys doc and dot share application/msword. The Open XML and
            // macro-enabled variants docx, dotx, docm and dotm each get a distinct type.
            this.mappings.Add("doc", "application/msword");
            this.mappings.Add("docm", "application/vnd.ms-word.document.macroEnabled.12");
            this.mappings.Add("docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
            this.mappings.Add("dot", "application/msword");
            this.mappings.Add("dotm", "application/vnd.ms-word.template.macroEnabled.12");
            this.mappings.Add("dotx", "application/vnd.openxmlformats-officedocument.wordprocessingml.template");
            this.mappings.Add("dsp", "application/octet-stream");
            this.mappings.Add("dtd", "text/xml");
            this.mappings.Add("dvi", "application/x-dvi");
            this.mappings.Add("dwf", "drawing/x-dwf");
            this.mappings.Add("dwp", "application/octet-stream");
            this.mappings.Add("dxr", "application/x-director");
            this.mappings.Add("eml", "message/rfc822");
            this.mappings.Add("emz", "application/octet-stream");
            this.mappings.Add("eot", "application/octet-stream");
            this.mappings.Add("eps", "application/postscript");
            this.mappings.Add("etx", "text/x-setext");
            this.mappings.Add("evy", "application/envoy");
            this.mappings.Add("exe", "application/octet-stream");
            this.mappings.Add("exe.config", "text/xml");
            this.mappings.Add("fdf", "application/vnd.fdf");
            this.mappings.Add("fif", "application/fractals");
            this.mappings.Add("fla", "application/octet-stream");
            this.mappings.Add("flr", "x-world/x-vrml");
            this.mappings.Add("flv", "video/x-flv");
            this.mappings.Add("gif", "image/gif");
            this.mappings.Add("gtar", "application/x-gtar");
            this.mappings.Add("gz", "application/x-gzip");
            this.mappings.Add("h", "text/plain");
            this.mappings.Add("hdf", "application/x-hdf");
            this.mappings.Add("hdml", "text/x-hdml");
            this.mappings.Add("hhc", "application/x-oleobject");
            this.mappings.Add("hhk", "application/octet-stream");
            this.mappings.Add("hhp", "application/octet-stream");
            this.mappings.Add("hlp", "application/winhlp");
            this.mappings.Add("hqx", "application/mac-binhex40");
            this.mappings.Add("hta", "application/hta");
            this.mappings.Add("htc", "text/x-component");
            this.mappings.Add("htm", "text/html");
            this.mappings.Add("html", "text/html");
            this.mappings.Add("htt", "text/webviewhtml");
            this.mappings.Add("hxt", "text/html");
            this.mappings.Add("ico", "image/x-icon");
            this.mappings.Add("ics", "application/octet-stream");
            this.mappings.Add("ief", "image/ief");
            this.mappings.Add("iii", "application/x-iphone");
            this.mappings.Add("inf", "application/octet-stream");
            this.mappings.Add("ins", "application/x-internet-signup");
            this.mappings.Add("isp", "application/x-internet-signup");
            // This key is upper case, but lookups for "ivf" still hit it through the
            // OrdinalIgnoreCase comparer. Adding a lower-case "ivf" entry would throw as a
            // duplicate.
            this.mappings.Add("IVF", "video/x-ivf");
            this.mappings.Add("jar", "application/java-archive");
            this.mappings.Add("java", "application/octet-stream");
            this.mappings.Add("jck", "application/liquidmotion");
            this.mappings.Add("jcz", "application/liquidmotion");
            // jfif maps to image/pjpeg, a different string from the image/jpeg used by jpe, jpeg
            // and jpg.
            this.mappings.Add("jfif", "image/pjpeg");
            this.mappings.Add("jpb", "application/octet-stream");
            // jpe, jpeg and jpg all yield image/jpeg, so any of these keys gives the same result.
            this.mappings.Add("jpe", "image/jpeg");
            this.mappings.Add("jpeg", "image/jpeg");
            this.mappings.Add("jpg", "image/jpeg");
            // js is listed as application/x-javascript and jsx as text/jscript; Map returns each
            // string exactly as stored.
            this.mappings.Add("js", "application/x-javascript");
            this.mappings.Add("jsx", "text/jscript");
            this.mappings.Add("latex", "application/x-latex");
            this.mappings.Add("lit", "application/x-ms-reader");
            this.mappings.Add("lpk", "application/octet-stream");
            this.mappings.Add("lsf", "video/x-la-asf");
            this.mappings.Add("lsx", "video/x-la-asf");
            this.mappings.Add("lzh", "application/octet-stream");
            this.mappings.Add("m13", "application/x-msmediaview");
            this.mappings.Add("m14", "application/x-msmediaview");
            this.mappings.Add("m1v", "video/mpeg");
            this.mappings.Add("m3u", "audio/x-mpegurl");
            this.mappings.Add("man", "application/x-troff-man");
            this.mappings.Add("manifest", "application/x-ms-manifest");
            this.mappings.Add("map", "text/plain");
            // mdb uses application/x-msaccess, while accdb, accde and accdt use
            // application/msaccess without the x- prefix.
            this.mappings.Add("mdb", "application/x-msaccess");
            this.mappings.Add("mdp", "application/octet-stream");
            this.mappings.Add("me", "application/x-troff-me");
            // mht, mhtml, eml and nws all map to message/rfc822.
            this.mappings.Add("mht", "message/rfc822");
            this.mappings.Add("mhtml", "message/rfc822");
            this.mappings.Add("mid", "audio/mid");
            this.mappings.Add("midi", "audio/mid");
            this.mappings.Add("mix", "application/octet-stream");
            this.mappings.Add("mmf", "application/x-smaf");
            this.mappings.Add("mno", "text/xml");
            this.mappings.Add("mny", "application/x-msmoney");
            this.mappings.Add("mov", "video/quicktime");
            this.mappings.Add("movie", "video/x-sgi-movie");
            this.mappings.Add("mp2", "video/mpeg");
            // mp3 maps to audio/mpeg, while mp2, mpa, mpe, mpeg, mpg, mpv2 and m1v map to
            // video/mpeg.
            this.mappings.Add("mp3", "audio/mpeg");
            this.mappings.Add("mpa", "video/mpeg");
            this.mappings.Add("mpe", "video/mpeg");
            this.mappings.Add("mpeg", "video/mpeg");
            this.mappings.Add("mpg", "video/mpeg");
            this.mappings.Add("mpp", "application/vnd.ms-project");
            this.mappings.Add("mpv2", "video/mpeg");
            this.mappings.Add("ms", "application/x-troff-ms");
            this.mappings.Add("msi", "application/octet-stream");
            this.mappings.Add("mso", "application/octet-stream");
            this.mappings.Add("mvb", "application/x-msmediaview");
            this.mappings.Add("mvc", "application/x-miva-compiled");
            this.mappings.Add("nc", "application/x-netcdf");
            this.mappings.Add("nsc", "video/x-ms-asf");
            this.mappings.Add("nws", "message/rfc822");
            this.mappings.Add("ocx", "application/octet-stream");
            this.mappings.Add("oda", "application/oda");
            this.mappings.Add("odc", "text/x-ms-odc");
            this.mappings.Add("ods", "application/oleobject");
            this.mappings.Add("one", "application/onenote");
            this.mappings.Add("onea", "application/onenote");
            this.mappings.Add("onetoc", "application/onenote");
            this.mappings.Add("onetoc2", "application/onenote");
            this.mappings.Add("onetmp", "application/onenote");
            this.mappings.Add("onepkg", "application/onenote");
            this.mappings.Add("osdx", "application/opensearchdescription+xml");
            // p10 through p7s map to PKCS types. pfx shares application/x-pkcs12 with p12, and spc
            // shares application/x-pkcs7-certificates with p7b.
            this.mappings.Add("p10", "application/pkcs10");
            this.mappings.Add("p12", "application/x-pkcs12");
            this.mappings.Add("p7b", "application/x-pkcs7-certificates");
            this.mappings.Add("p7c", "application/pkcs7-mime");
            this.mappings.Add("p7m", "application/pkcs7-mime");
            this.mappings.Add("p7r", "application/x-pkcs7-certreqresp");
            this.mappings.Add("p7s", "application/pkcs7-signature");
            this.mappings.Add("pbm", "image/x-portable-bitmap");
            this.mappings.Add("pcx", "application/octet-stream");
            this.mappings.Add("pcz", "application/octet-stream");
            // pdf is the only key whose value is application/pdf.
            this.mappings.Add("pdf", "application/pdf");
            this.mappings.Add("pfb", "application/octet-stream");
            this.mappings.Add("pfm", "application/octet-stream");
            this.mappings.Add("pfx", "application/x-pkcs12");
            this.mappings.Add("pgm", "image/x-portable-graymap");
            this.mappings.Add("pko", "application/vnd.ms-pki.pko");
            this.mappings.Add("pma", "application/x-perfmon");
            this.mappings.Add("pmc", "application/x-perfmon");
            this.mappings.Add("pml", "application/x-perfmon");
            this.mappings.Add("pmr", "application/x-perfmon");
            this.mappings.Add("pmw", "application/x-perfmon");
            // png and pnz both map to image/png.
            this.mappings.Add("png", "image/png");
            this.mappings.Add("pnm", "image/x-portable-anymap");
            this.mappings.Add("pnz", "image/png");
            this.mappings.Add("pot", "application/vnd.ms-powerpoint");
            this.mappings.Add("potm", "application/vnd.ms-powerpoint.template.macroEnabled.12");
            this.mappings.Add("potx", "application/vnd.openxmlformats-officedocument.presentationml.template");
            this.mappings.Add("ppam", "application/vnd.ms-powerpoint.addin.macroEnabled.12");
            this.mappings.Add("ppm", "image/x-portable-pixmap");
            this.mappings.Add("pps", "application/vnd.ms-powerpoint");
            this.mappings.Add("ppsm", "application/vnd.ms-powerpoint.slideshow.macroEnabled.12");
            this.mappings.Add("ppsx", "application/vnd.openxmlformats-officedocument.presentationml.slideshow");
            this.mappings.Add("ppt", "application/vnd.ms-powerpoint");
            this.mappings.Add("pptm", "application/vnd.ms-powerpoint.presentation.macroEnabled.12");
            this.mappings.Add("pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");

            this.mappings.Add("prf", "application/pics-rules");
            this.mappings.Add("prm", "application/octet-stream");
            this.mappings.Add("prx", "application/octet-stream");
            this.mappings.Add("ps", "application/postscript");
            this.mappings.Add("psd", "application/octet-stream");
            this.mappings.Add("psm", "application/octet-stream");
            this.mappings.Add("psp", "application/octet-stream");
            this.mappings.Add("pub", "application/x-mspublisher");
            this.mappings.Add("qt", "video/quicktime");
            this.mappings.Add("qtl", "application/x-quicktimeplayer");
            this.mappings.Add("qxd", "application/octet-stream");
            this.mappings.Add("ra", "audio/x-pn-realaudio");
            this.mappings.Add("ram", "audio/x-pn-realaudio");
            this.mappings.Add("rar", "application/octet-stream");
            this.mappings.Add("ras", "image/x-cmu-raster");
            this.mappings.Add("rf", "image/vnd.rn-realflash");
            this.mappings.Add("rgb", "image/x-rgb");
            this.mappings.Add("rm", "application/vnd.rn-realmedia");
            this.mappings.Add("rmi", "audio/mid");
            this.mappings.Add("roff", "application/x-troff");
            this.mappings.Add("rpm", "audio/x-pn-realaudio-plugin");
            this.mappings.Add("rtf", "application/rtf");
            this.mappings.Add("rtx", "text/richtext");
            this.mappings.Add("scd", "application/x-msschedule");
            this.mappings.Add("sct", "text/scriptlet");
            this.mappings.Add("sea", "application/octet-stream");
            this.mappings.Add("setpay", "application/set-payment-initiation");
            this.mappings.Add("setreg", "application/set-registration-initiation");
            this.mappings.Add("sgml", "text/sgml");
            this.mappings.Add("sh", "application/x-sh");
            this.mappings.Add("shar", "application/x-shar");
            this.mappings.Add("sit", "application/x-stuffit");
            this.mappings.Add("sldm", "application/vnd.ms-powerpoint.slide.macroEnabled.12");
            this.mappings.Add("sldx", "application/vnd.openxmlformats-officedocument.presentationml.slide");
            this.mappings.Add("smd", "audio/x-smd");
            this.mappings.Add("smi", "application/octet-stream");
            this.mappings.Add("smx", "audio/x-smd");
            this.mappings.Add("smz", "audio/x-smd");
            this.mappings.Add("snd", "audio/basic");
            this.mappings.Add("snp", "application/octet-stream");
            this.mappings.Add("spc", "application/x-pkcs7-certificates");
            this.mappings.Add("spl", "application/futuresplash");
            this.mappings.Add("src", "application/x-wais-source");
            this.mappings.Add("ssm", "application/streamingmedia");
            this.mappings.Add("sst", "application/vnd.ms-pki.certstore");
            this.mappings.Add("stl", "application/vnd.ms-pki.stl");
            this.mappings.Add("sv4cpio", "application/x-sv4cpio");
            this.mappings.Add("sv4crc", "application/x-sv4crc");
            this.mappings.Add("swf", "application/x-shockwave-flash");
            this.mappings.Add("t", "application/x-troff");
            this.mappings.Add("tar", "application/x-tar");
            this.mappings.Add("tcl", "application/x-tcl");
            this.mappings.Add("tex", "application/x-tex");
            this.mappings.Add("texi", "application/x-texinfo");
            this.mappings.Add("texinfo", "application/x-texinfo");
            this.mappings.Add("tgz", "application/x-compressed");
            this.mappings.Add("thmx", "application/vnd.ms-officetheme");
            this.mappings.Add("thn", "application/octet-stream");
            // tif and tiff both yield image/tiff.
            this.mappings.Add("tif", "image/tiff");
            this.mappings.Add("tiff", "image/tiff");
            this.mappings.Add("toc", "application/octet-stream");
            this.mappings.Add("tr", "application/x-troff");
            this.mappings.Add("trm", "application/x-msterminal");
            this.mappings.Add("tsv", "text/tab-separated-values");
            this.mappings.Add("ttf", "application/octet-stream");
            // txt maps to text/plain, as do c, cpp, h, asm, bas, cnf, map, vcs and xdr.
            this.mappings.Add("txt", "text/plain");
            this.mappings.Add("u32", "application/octet-stream");
            this.mappings.Add("uls", "text/iuls");
            this.mappings.Add("ustar", "application/x-ustar");
            this.mappings.Add("vbs", "text/vbscript");
            this.mappings.Add("vcf", "text/x-vcard");
            this.mappings.Add("vcs", "text/plain");
            this.mappings.Add("vdx", "application/vnd.ms-visio.viewer");
            this.mappings.Add("vml", "text/xml");
            this.mappings.Add("vsd", "application/vnd.visio");
            this.mappings.Add("vss", "application/vnd.visio");
            this.mappings.Add("vst", "application/vnd.visio");
            this.mappings.Add("vsto", "application/x-ms-vsto");
            this.mappings.Add("vsw", "application/vnd.visio");
            this.mappings.Add("vsx", "application/vnd.visio");
            this.mappings.Add("vtx", "application/vnd.visio");
            this.mappings.Add("wav", "audio/wav");
            this.mappings.Add("wax", "audio/x-ms-wax");
            this.mappings.Add("wbmp", "image/vnd.wap.wbmp");
            this.mappings.Add("wcm", "application/vnd.ms-works");
            this.mappings.Add("wdb", "application/vnd.ms-works");
            this.mappings.Add("wks", "application/vnd.ms-works");
            this.mappings.Add("wm", "video/x-ms-wm");
            this.mappings.Add("wma", "audio/x-ms-wma");
            this.mappings.Add("wmd", "application/x-ms-wmd");
            this.mappings.Add("wmf", "application/x-msmetafile");
            this.mappings.Add("wml", "text/vnd.wap.wml");
            this.mappings.Add("wmlc", "application/vnd.wap.wmlc");
            this.mappings.Add("wmls", "text/vnd.wap.wmlscript");
            this.mappings.Add("wmlsc", "application/vnd.wap.wmlscriptc");
            this.mappings.Add("wmp", "video/x-ms-wmp");
            this.mappings.Add("wmv", "video/x-ms-wmv");
            this.mappings.Add("wmx", "video/x-ms-wmx");
            this.mappings.Add("wmz", "application/x-ms-wmz");
            this.mappings.Add("wps", "application/vnd.ms-works");
            this.mappings.Add("wri", "application/x-mswrite");
            this.mappings.Add("wrl", "x-world/x-vrml");
            this.mappings.Add("wrz", "x-world/x-vrml");
            this.mappings.Add("wsdl", "text/xml");
            this.mappings.Add("wvx", "video/x-ms-wvx");
            // Single-letter keys such as x, t and z work like any other key; x, for example,
            // returns application/directx.
            this.mappings.Add("x", "application/directx");
            this.mappings.Add("xaf", "x-world/x-vrml");
            this.mappings.Add("xaml", "application/xaml+xml");
            this.mappings.Add("xap", "application/x-silverlight-app");
            this.mappings.Add("xbap", "application/x-ms-xbap");
            this.mappings.Add("xbm", "image/x-xbitmap");
            this.mappings.Add("xdr", "text/plain");
            this.mappings.Add("xla", "application/vnd.ms-excel");
            this.mappings.Add("xlam", "application/vnd.ms-excel.addin.macroEnabled.12");
            this.mappings.Add("xlc", "application/vnd.ms-excel");
            this.mappings.Add("xlm", "application/vnd.ms-excel");
            this.mappings.Add("xls", "application/vnd.ms-excel");
            this.mappings.Add("xlsb", "application/vnd.ms-excel.sheet.binary.macroEnabled.12");
            this.mappings.Add("xlsm", "application/vnd.ms-excel.sheet.macroEnabled.12");
            // xlsx and xltx get Open XML spreadsheet types. xlsb, xlsm, xltm and xlam get
            // macroEnabled.12 types that differ from the plain application/vnd.ms-excel used by
            // xls, xla, xlc, xlm, xlt and xlw.
            this.mappings.Add("xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            this.mappings.Add("xlt", "application/vnd.ms-excel");
            this.mappings.Add("xltm", "application/vnd.ms-excel.template.macroEnabled.12");
            this.mappings.Add("xltx", "application/vnd.openxmlformats-officedocument.spreadsheetml.template");
            this.mappings.Add("xlw", "application/vnd.ms-excel");
            // xml and the schema and stylesheet keys xsd, xsl, xslt and xsf all map to text/xml.
            this.mappings.Add("xml", "text/xml");
            this.mappings.Add("xof", "x-world/x-vrml");
            this.mappings.Add("xpm", "image/x-xpixmap");
            this.mappings.Add("xps", "application/vnd.ms-xpsdocument");
            this.mappings.Add("xsd", "text/xml");
            this.mappings.Add("xsf", "text/xml");
            this.mappings.Add("xsl", "text/xml");
            this.mappings.Add("xslt", "text/xml");
            this.mappings.Add("xsn", "application/octet-stream");
            this.mappings.Add("xtp", "application/octet-stream");
            this.mappings.Add("xwd", "image/x-xwindowdump");
            this.mappings.Add("z", "application/x-compress");
            // zip maps to application/x-zip-compressed, while gz, tgz and z each use their own
            // compression type.
            this.mappings.Add("zip", "application/x-zip-compressed");
        }

        /// <summary>
        /// Returns the part of a path from its last directory, alternate directory or volume
        /// separator onward, with that separator included. It reads the static pathSeparatorChars
        /// table and keeps no state. On platforms where VolumeSeparatorChar is '/', the table
        /// simply repeats that character.
        /// </summary>
        private static string GetFileName(string path)
        {
            // LastIndexOfAny returns -1 when no separator occurs. A null path throws
            // NullReferenceException here.
            int index = path.LastIndexOfAny(pathSeparatorChars);

            // With no separator the input is already a bare name and is returned unchanged; an
            // empty string also ends up here.
            if (index < 0)
            {
                return path;
            }

            // Substring starts at the separator itself. For "dir/a.png" the index is 3 and the
            // result is "/a.png".
            return path.Substring(index);
        }

        // Separator/Delimiter chars of a path.
        private static readonly char[] pathSeparatorChars = new char[] 
        { 
            Path.DirectorySeparatorChar, 
            Path.AltDirectorySeparatorChar, 
            Path.VolumeSeparatorChar 
        };
    }
}
