#pragma warning disable 1591

namespace QuateTro.Apis.Midavik.v1.Data
{

    public class AnnounceResponse : Google.Apis.Requests.IDirectResponseSchema
    {

        /// <summary>The [Endpoints] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Endpoints")]
        public virtual EndpointVersion Endpoints { get; set; }

        /// <summary>The [ServerCompatiblityVersion] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("ServerCompatiblityVersion")]
        public virtual VersionData ServerCompatiblityVersion { get; set; }

        /// <summary>The [Success] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Success")]
        public virtual DidSucceed Success { get; set; }

        public virtual string ETag { get; set; }
    }

#if !MIDAVIK_FULL_CLIENT
    public class DidSucceed : Google.Apis.Requests.IDirectResponseSchema
    {

        /// <summary>The [ServerTime] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("ServerTime")]
        public virtual System.Nullable<long> ServerTime { get; set; }

        /// <summary>The [Success] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Success")]
        public virtual System.Nullable<bool> Success { get; set; }

        public virtual string ETag { get; set; }
    }
#endif

    public class EndpointVersion : Google.Apis.Requests.IDirectResponseSchema
    {

        /// <summary>The [ClientVersion] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("ClientVersion")]
        public virtual Version ClientVersion { get; set; }

        /// <summary>The [Endpoint] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Endpoint")]
        public virtual string Endpoint { get; set; }

        /// <summary>The [Project] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Project")]
        public virtual string Project { get; set; }

        public virtual string ETag { get; set; }
    }

    public class Version : Google.Apis.Requests.IDirectResponseSchema
    {

        /// <summary>The [Major] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Major")]
        public virtual System.Nullable<long> Major { get; set; }

        /// <summary>The [Minor] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Minor")]
        public virtual System.Nullable<long> Minor { get; set; }

        /// <summary>The [Patch] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("Patch")]
        public virtual System.Nullable<long> Patch { get; set; }

        public virtual string ETag { get; set; }
    }

    public class VersionData : Google.Apis.Requests.IDirectResponseSchema
    {

        /// <summary>The [MaxVersion] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("MaxVersion")]
        public virtual Version MaxVersion { get; set; }

        /// <summary>The [MinVersion] property.</summary>
        [Newtonsoft.Json.JsonPropertyAttribute("MinVersion")]
        public virtual Version MinVersion { get; set; }

        public virtual string ETag { get; set; }
    }

}
