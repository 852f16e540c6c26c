namespace QuateTro.Apis.Midavik.v1
{
  /// <summary>Midavik Service.</summary>
  public class MidavikService : Google.Apis.Services.BaseClientService
  {
    /// <summary>The API version.</summary>
    public const string Version = "v1";

    /// <summary>The discovery version used to generate this service.</summary>
    public static Google.Apis.Discovery.DiscoveryVersion DiscoveryVersionUsed;

    /// <summary>Constructs a new service.</summary>
    public MidavikService() : this(new Google.Apis.Services.BaseClientService.Initializer()) {}

    /// <summary>Constructs a new service.</summary>
    /// <param name="initializer">The service initializer.</param>
    public MidavikService(Google.Apis.Services.BaseClientService.Initializer initializer) : base(initializer)
    {
      midavik = new MidavikResource(this);
    }

    private readonly MidavikResource midavik;

    /// <summary>Gets the Midavik resource.</summary>
    public virtual MidavikResource Midavik
    {
      get { return midavik; }
    }

    /// <summary>Available OAuth 2.0 scopes for use with the .</summary>
    public class Scope
    {
      public static string UserinfoEmail = "https://www.googleapis.com/auth/userinfo.email";

    }

    /// <summary>Gets the service supported features.</summary>
    public override System.Collections.Generic.IList<string> Features
    {
      get { return new string[0]; }
    }

    /// <summary>Gets the service name.</summary>
    public override string Name
    {
      get { return "midavik"; }
    }

    /// <summary>Gets the service base URI.</summary>
    public override string BaseUri
    {
      get { return "https://gamehub.example/_ah/api/midavik/v1/"; }
    }

    /// <summary>Gets the service base path.</summary>
    public override string BasePath
    {
      get { return "midavik/v1/"; }
    }
  }

  ///<summary>A base abstract class for Midavik requests.</summary>
  public abstract class MidavikBaseServiceRequest<TResponse> : Google.Apis.Requests.ClientServiceRequest<TResponse>
  {
    /// <summary>Constructs a new MidavikBaseServiceRequest instance.</summary>
    protected MidavikBaseServiceRequest(Google.Apis.Services.IClientService service)
        : base(service)
    {
    }
  }

  /// <summary>Resource for the Midavik resource.</summary>
  public partial class MidavikResource
  {
#if !MIDAVIK_FULL_CLIENT
    private const string Resource = "midavik";
    private readonly Google.Apis.Services.IClientService service;

    /// <summary>Constructs a new resource.</summary>
    public MidavikResource(Google.Apis.Services.IClientService service)
    {
      this.service = service;
      admin = new AdminResource(service);
      announce = new AnnounceResource(service);
    }

    private readonly AdminResource admin;

    /// <summary>Gets the Admin resource.</summary>
    public virtual AdminResource Admin
    {
      get { return admin; }
    }
#endif

    private readonly AnnounceResource announce;

    /// <summary>Gets the Announce resource.</summary>
    public virtual AnnounceResource Announce
    {
      get { return announce; }
    }

    /// <summary>The "admin" collection of methods.</summary>
    public partial class AdminResource
    {
#if !MIDAVIK_FULL_CLIENT
      private const string Resource = "admin";
      private readonly Google.Apis.Services.IClientService service;

      /// <summary>Constructs a new resource.</summary>
      public AdminResource(Google.Apis.Services.IClientService service)
      {
        this.service = service;
      }
#endif

      /// <summary>Creates a new request for admin.createversion.</summary>
      public virtual CreateVersionRequest CreateVersion(string accessKey, long major, long minor, long patch)
      {
        return new CreateVersionRequest(service, accessKey, major, minor, patch);
      }

#if !MIDAVIK_FULL_CLIENT
      /// <summary>Creates a new request for admin.updatesupportedversion.</summary>
      public virtual UpdatesupportedversionRequest Updatesupportedversion(string accessKey)
      {
        return new UpdatesupportedversionRequest(service, accessKey);
      }
#endif

      /// <summary>Creates a new request for admin.upgrade.</summary>
      public virtual UpgradeRequest Upgrade(string accessKey, long major, long minor, long patch)
      {
        return new UpgradeRequest(service, accessKey, major, minor, patch);
      }

      /// <summary>admin.createversion</summary>
      public class CreateVersionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed>
      {
        /// <summary>Constructs a new CreateVersion request.</summary>
        public CreateVersionRequest(Google.Apis.Services.IClientService service, string accessKey, long major, long minor, long patch)
            : base(service)
        {
          AccessKey = accessKey;
          Major = major;
          Minor = minor;
          Patch = patch;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("major", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Major { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("minor", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Minor { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("patch", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Patch { get; private set; }

        /// <summary>Gets the method name.</summary>
        public override string MethodName
        {
          get { return "createVersion"; }
        }

        /// <summary>Gets the HTTP method.</summary>
        public override string HttpMethod
        {
          get { return "GET"; }
        }

        /// <summary>Gets the REST path.</summary>
        public override string RestPath
        {
          get { return "admin.createversion"; }
        }

        /// <summary>Initializes CreateVersion parameter list.</summary>
        protected override void InitParameters()
        {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter
              {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "major", new Google.Apis.Discovery.Parameter
              {
                Name = "major",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "minor", new Google.Apis.Discovery.Parameter
              {
                Name = "minor",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "patch", new Google.Apis.Discovery.Parameter
              {
                Name = "patch",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
        }

      }

#if !MIDAVIK_FULL_CLIENT
      /// <summary>admin.updatesupportedversion</summary>
      public class UpdatesupportedversionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed>
      {
        /// <summary>Constructs a new Updatesupportedversion request.</summary>
        public UpdatesupportedversionRequest(Google.Apis.Services.IClientService service, string accessKey)
            : base(service)
        {
          AccessKey = accessKey;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("MinVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MinVersion { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("MaxVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MaxVersion { get; set; }

        /// <summary>Gets the method name.</summary>
        public override string MethodName
        {
          get { return "updatesupportedversion"; }
        }

        /// <summary>Gets the HTTP method.</summary>
        public override string HttpMethod
        {
          get { return "POST"; }
        }

        /// <summary>Gets the REST path.</summary>
        public override string RestPath
        {
          get { return "admin.updatesupportedversion"; }
        }

        /// <summary>Initializes Updatesupportedversion parameter list.</summary>
        protected override void InitParameters()
        {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter
              {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "MinVersion", new Google.Apis.Discovery.Parameter
              {
                Name = "MinVersion",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "MaxVersion", new Google.Apis.Discovery.Parameter
              {
                Name = "MaxVersion",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
        }

      }
#endif

      /// <summary>admin.upgrade</summary>
      public class UpgradeRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.AnnounceResponse>
      {
        /// <summary>Constructs a new Upgrade request.</summary>
        public UpgradeRequest(Google.Apis.Services.IClientService service, string accessKey, long major, long minor, long patch)
            : base(service)
        {
          AccessKey = accessKey;
          Major = major;
          Minor = minor;
          Patch = patch;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("major", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Major { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("minor", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Minor { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("patch", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Patch { get; private set; }

        /// <summary>Gets the method name.</summary>
        public override string MethodName
        {
          get { return "upgrade"; }
        }

        /// <summary>Gets the HTTP method.</summary>
        public override string HttpMethod
        {
          get { return "GET"; }
        }

        /// <summary>Gets the REST path.</summary>
        public override string RestPath
        {
          get { return "admin.upgrade"; }
        }

        /// <summary>Initializes Upgrade parameter list.</summary>
        protected override void InitParameters()
        {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter
              {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "major", new Google.Apis.Discovery.Parameter
              {
                Name = "major",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "minor", new Google.Apis.Discovery.Parameter
              {
                Name = "minor",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "patch", new Google.Apis.Discovery.Parameter
              {
                Name = "patch",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
        }

      }

    }

    /// <summary>The "announce" collection of methods.</summary>
    public class AnnounceResource
    {
      private const string Resource = "announce";
      private readonly Google.Apis.Services.IClientService service;

      /// <summary>Constructs a new resource.</summary>
      public AnnounceResource(Google.Apis.Services.IClientService service)
      {
        this.service = service;
      }

      /// <summary>Creates a new request for announce.announce.</summary>
      public virtual AnnounceRequestRequest AnnounceRequest(long major, long minor, long patch)
      {
        return new AnnounceRequestRequest(service, major, minor, patch);
      }

      /// <summary>announce.announce</summary>
      public class AnnounceRequestRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.AnnounceResponse>
      {
        /// <summary>Constructs a new Announce request.</summary>
        public AnnounceRequestRequest(Google.Apis.Services.IClientService service, long major, long minor, long patch)
            : base(service)
        {
          Major = major;
          Minor = minor;
          Patch = patch;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("major", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Major { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("minor", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Minor { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("patch", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Patch { get; private set; }

        /// <summary>Gets the method name.</summary>
        public override string MethodName
        {
          get { return "announce"; }
        }

        /// <summary>Gets the HTTP method.</summary>
        public override string HttpMethod
        {
          get { return "GET"; }
        }

        /// <summary>Gets the REST path.</summary>
        public override string RestPath
        {
          get { return "announce.announce"; }
        }

        /// <summary>Initializes Announce parameter list.</summary>
        protected override void InitParameters()
        {
          base.InitParameters();
          RequestParameters.Add(
              "major", new Google.Apis.Discovery.Parameter
              {
                Name = "major",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "minor", new Google.Apis.Discovery.Parameter
              {
                Name = "minor",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
          RequestParameters.Add(
              "patch", new Google.Apis.Discovery.Parameter
              {
                Name = "patch",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              }
          );
        }

      }

    }

  }
}
