/*
 * Defines the path segments used by the REST API and builds relative request paths from them.
 * Generate prefixes a version and joins every segment with "/", converting each argument through
 * its string form.
 */
using System;
using System.Linq;

namespace Alravia.REST
{
    public class Resource
    {
        public const string RestApiPath = "api";
        public const string ApiInfo = "apiinfo";
        public const string Auth = "auth";
        public const string Bulkactions = "bulkactions";
        public const string Categories = "categories";
        public const string Forms = "forms";
        public const string Members = "members";
        public const string Nodes = "nodes";
        public const string Ping = "ping";
        public const string Tabs = "tabs";
        public const string Validation = "validation";
        public const string Versions = "versions";
        public const string Volumes = "volumes";
        public const string Search = "search";
        public const string Perspectives = "perspectives";
        public const string WebReports = "webreports";
        public const string RMClassifications = "rmclassifications";
        public const string TKLAttribute = "tklattribute";
        public const string Barcodes = "barcodes";
        public const string Fields = "fields";
        public const string CategoriesInheritance = "categories_inheritance";
        public const string SystemAttributes = "systemattributes";
        /// <summary>
        /// Segments are inserted verbatim, so this mixed-case value keeps its casing in generated
        /// paths.
        /// </summary>
        public const string ServerInfo = "ServerInfo";

        /// <summary>
        /// Example: Generate(ver, Resource.Nodes, 42) yields ver's string plus "/nodes/42". With no
        /// segments the result ends in a bare "/", and a null segment becomes an empty path part.
        /// </summary>
        public static string Generate(RestVersion ver, params object[] resources) {
            return ver.ToString() + "/" + String.Join("/", resources);
        }

        /// <summary>
        /// Falls back to RestVersion.V1 when no version is given.
        /// </summary>
        public static string Generate(params object[] resources) {
            return Generate(RestVersion.V1, resources);
        }
    }
}
