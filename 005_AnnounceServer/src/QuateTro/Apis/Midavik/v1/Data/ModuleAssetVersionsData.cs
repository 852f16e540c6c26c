/*
 * Describes one module asset record as a flat JSON object: a Key, string fields for endpoint,
 * name, package, platform and MD5, and three nullable long numbers for module version, patch and
 * version.
 */
using System;

namespace QuateTro.Apis.Midavik.v1.Data
{

  public class ModuleAssetVersionsData : Google.Apis.Requests.IDirectResponseSchema
  {
  
    [Newtonsoft.Json.JsonPropertyAttribute("DBKey")]
    public virtual Key DBKey { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Endpoint")]
    public virtual string Endpoint { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("MD5")]
    public virtual string MD5 { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("ModuleName")]
    public virtual string ModuleName { get; set; }

    /// <summary>
    /// Numeric fields use Nullable&lt;long&gt;, so a JSON object that omits them leaves null rather
    /// than 0, and a reader can tell an absent value from zero.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("ModuleVersion")]
    public virtual Nullable<long> ModuleVersion { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Name")]
    public virtual string Name { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Package")]
    public virtual string Package { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Patch")]
    public virtual Nullable<long> Patch { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Platform")]
    public virtual string Platform { get; set; }

    [Newtonsoft.Json.JsonPropertyAttribute("Version")]
    public virtual Nullable<long> Version { get; set; }
    
    /// <summary>
    /// ETag has no JsonProperty attribute, so Newtonsoft.Json serializes it under its own property
    /// name; it is the member IDirectResponseSchema requires.
    /// </summary>
    public virtual string ETag { get; set; }

  }

}
