/*
 * A plain property bag, with no serialization attributes, for one cloud processing request. It
 * holds identifiers, repository and callback addresses, error details and content items, and
 * nothing here checks or links them.
 */
using System;
using System.Collections.Generic;

namespace CloudBase
{
    public class ContentParamSet
    {
        public string Name { get; set; }
        public string RequestId { get; set; }
        public string Version { get; set; }
        public string ProcessType { get; set; }
        public string WorkflowStep { get; set; }
        public string ImageId { get; set; }
        public string ClientId { get; set; }
        public string CallbackUrl { get; set; }
        public string RepositoryUrl { get; set; }
        public string RepositoryApp { get; set; }
        public string RepositoryVersion { get; set; }
        public string LayoutId { get; set; }
        public string ErrorId { get; set; }
        public string ErrorMessage { get; set; }
        public string OcrServerId { get; set; }
        public string UrlPath { get; set; }
        /// <summary>
        /// Stays 0 unless a caller sets a port.
        /// </summary>
        public int SslPort { get; set; }

        /// <summary>
        /// Null until a caller assigns a list.
        /// </summary>
        public List<IXRARIX.Base.Content> ContentList { get; set; }
    }
}
