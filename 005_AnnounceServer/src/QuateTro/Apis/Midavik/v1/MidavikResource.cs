/*
 * Builds typed request objects for a remote game service on top of the Google APIs client library.
 * One IClientService is passed into MidavikResource, which hands the same instance to each nested
 * resource group it creates (admin, appdetails, games, users). Each group's factory methods wrap
 * that service and the caller's arguments in a new request object and return it, leaving execution
 * to the caller. Each request class fixes its HTTP verb, a dotted RestPath with no path
 * placeholders, a MethodName and its response type, and its InitParameters, called at the end of
 * the constructor, registers each query parameter's name and required flag. Values travel as query
 * parameters read from properties tagged with RequestParameterAttribute; a few classes also return
 * a typed payload from GetBody.
 */
namespace QuateTro.Apis.Midavik.v1 {
  public partial class MidavikResource {
    /// <summary>
    /// Name of this top-level resource. The RestPath strings below start with the nested groups'
    /// names ("admin.", "appdetails.", "games.", "users."), not with this one.
    /// </summary>
    private const string Resource = "midavik";
    /// <summary>
    /// The one client service every nested group and request is built with. It is readonly, so the
    /// wiring chosen in the constructor cannot be swapped later.
    /// </summary>
    private readonly Google.Apis.Services.IClientService service;
    /// <summary>
    /// Stores the service, then creates each nested group once and passes it the same service.
    /// Requests from any group therefore share that service's HTTP client, base address and
    /// settings. Nothing here checks the service for null; a null is stored as given and reaches
    /// every request built later.
    /// </summary>
    public MidavikResource(Google.Apis.Services.IClientService service) {
      this.service = service;
      admin = new AdminResource(service);
      appdetails = new AppdetailsResource(service);
      games = new GamesResource(service);
      users = new UsersResource(service);
      announce = new AnnounceResource(service);
    }

    /// <summary>
    /// Created once in the constructor. The Admin getter hands back this same instance on every
    /// read, so callers may cache it or read the property repeatedly.
    /// </summary>
    private readonly AdminResource admin;
    /// <summary>
    /// Virtual, so a subclass or test double can return a different group without touching the
    /// constructor.
    /// </summary>
    public virtual AdminResource Admin {
      get { return admin; }
    }
    /// <summary>
    /// Same single-instance pattern as admin: built in the constructor and returned unchanged by
    /// Appdetails.
    /// </summary>
    private readonly AppdetailsResource appdetails;
    public virtual AppdetailsResource Appdetails {
      get { return appdetails; }
    }
    /// <summary>
    /// Built once in the constructor; every read of Games returns this instance.
    /// </summary>
    private readonly GamesResource games;
    public virtual GamesResource Games {
      get { return games; }
    }
    /// <summary>
    /// Built once in the constructor; every read of Users returns this instance.
    /// </summary>
    private readonly UsersResource users;
    public virtual UsersResource Users {
      get { return users; }
    }
    public partial class AdminResource {
      /// <summary>
      /// Matches the "admin." prefix that begins each RestPath in this group.
      /// </summary>
      private const string Resource = "admin";
      /// <summary>
      /// Handed unchanged to every request this group builds.
      /// </summary>
      private readonly Google.Apis.Services.IClientService service;
      public AdminResource(Google.Apis.Services.IClientService service) {
        this.service = service;
      }
      /// <summary>
      /// Returns a new request on each call; nothing is cached, so two calls yield two independent
      /// requests. targetLevel is a double, so a value such as 12.5 is passed through unrounded.
      /// </summary>
      public virtual AdvanceplayerlevelRequest Advanceplayerlevel(string accessKey, string gUID, double targetLevel) {
        return new AdvanceplayerlevelRequest(service, accessKey, gUID, targetLevel);
      }

      /// <summary>
      /// The nine arguments map one to one onto query parameters. cash and keys are long here,
      /// whereas Offerpromotion takes cash as a double.
      /// </summary>
      public virtual AwardbonusRequest Awardbonus(string accessKey, string gUID, string bonusID, long cash, long keys, string town, bool wheel, string message, long deadline) {
        return new AwardbonusRequest(service, accessKey, gUID, bonusID, cash, keys, town, wheel, message, deadline);
      }

      /// <summary>
      /// rate is a double and is stored exactly as given; no range is enforced in this code.
      /// </summary>
      public virtual ChangelevellingrateRequest Changelevellingrate(string accessKey, string gUID, double rate) {
        return new ChangelevellingrateRequest(service, accessKey, gUID, rate);
      }

      /// <summary>
      /// Only currentID is taken here. OldID and Purchase are optional and have to be set on the
      /// returned request before it is executed.
      /// </summary>
      public virtual CloneplayerRequest Cloneplayer(string accessKey, string currentID) {
        return new CloneplayerRequest(service, accessKey, currentID);
      }

      /// <summary>
      /// The UserCredit object becomes the request body through GetBody, while accessKey still
      /// travels in the query string. The same type is read back by UsersResource.Getcredit.
      /// </summary>
      public virtual CommitUserCreditRequest CommitUserCredit(QuateTro.Apis.Midavik.v1.Data.UserCredit body, string accessKey) {
        return new CommitUserCreditRequest(service, body, accessKey);
      }

      /// <summary>
      /// Posts a UserData body; UsersResource.Getuserdata returns the same type, so a value read
      /// there can be edited and committed here.
      /// </summary>
      public virtual CommitUserDataRequest CommitUserData(QuateTro.Apis.Midavik.v1.Data.UserData body, string accessKey) {
        return new CommitUserDataRequest(service, body, accessKey);
      }

      /// <summary>
      /// Posts a UserFreeCreditTimers body, the type that UsersResource.Getfreecredittimers
      /// returns.
      /// </summary>
      public virtual CommitUserFreeCreditTimersRequest CommitUserFreeCreditTimers(QuateTro.Apis.Midavik.v1.Data.UserFreeCreditTimers body, string accessKey) {
        return new CommitUserFreeCreditTimersRequest(service, body, accessKey);
      }

      /// <summary>
      /// Posts a UserProgressionData body, the type that UsersResource.Getuserprogressiondata
      /// returns.
      /// </summary>
      public virtual CommitUserProgressionDataRequest CommitUserProgressionData(QuateTro.Apis.Midavik.v1.Data.UserProgressionData body, string accessKey) {
        return new CommitUserProgressionDataRequest(service, body, accessKey);
      }

      /// <summary>
      /// Posts a UserStatistics body, the same type GetUserStatistics in this group returns,
      /// allowing a read, edit and commit cycle.
      /// </summary>
      public virtual CommitUserStatisticsRequest CommitUserStatistics(QuateTro.Apis.Midavik.v1.Data.UserStatistics body, string accessKey) {
        return new CommitUserStatisticsRequest(service, body, accessKey);
      }

      /// <summary>
      /// Posts a UserTownProgression body, the type that UsersResource.Gettownprogressiondata
      /// returns for one town.
      /// </summary>
      public virtual CommitUserTownProgressionRequest CommitUserTownProgression(QuateTro.Apis.Midavik.v1.Data.UserTownProgression body, string accessKey) {
        return new CommitUserTownProgressionRequest(service, body, accessKey);
      }

      /// <summary>
      /// The version is split into three longs; for version 2.3.1 pass 2, 3, 1. Platform is not an
      /// argument; it is optional and set on the returned request.
      /// </summary>
      public virtual DefineappdetailRequest Defineappdetail(string accessKey, long majorVersion, long minorVersion, long patchVersion, string endpoint) {
        return new DefineappdetailRequest(service, accessKey, majorVersion, minorVersion, patchVersion, endpoint);
      }

      /// <summary>
      /// Argument order is endpoint, platform, name, minor, major, moduleName, mD5, patch, so minor
      /// comes before major. A positional call (k, e, p, n, 3, 2, m, h, 1) therefore means version
      /// 2.3.1, not 3.2.1. Package is optional and set afterwards.
      /// </summary>
      public virtual DefinemoduleassetversionRequest Definemoduleassetversion(string accessKey, string endpoint, string platform, string name, long minor, long major, string moduleName, string mD5, long patch) {
        return new DefinemoduleassetversionRequest(service, accessKey, endpoint, platform, name, minor, major, moduleName, mD5, patch);
      }

      /// <summary>
      /// Two required strings; the response type is CreditIntervals.
      /// </summary>
      public virtual GetUserCreditOptionsRequest GetUserCreditOptions(string accessKey, string gUID) {
        return new GetUserCreditOptionsRequest(service, accessKey, gUID);
      }

      /// <summary>
      /// Reads the UserStatistics object that CommitUserStatistics writes.
      /// </summary>
      public virtual GetUserStatisticsRequest GetUserStatistics(string accessKey, string gUID) {
        return new GetUserStatisticsRequest(service, accessKey, gUID);
      }

      /// <summary>
      /// Takes only the key; unlike Getlogs there are no offset or limit arguments.
      /// </summary>
      public virtual GetallusersRequest Getallusers(string accessKey) {
        return new GetallusersRequest(service, accessKey);
      }

      /// <summary>
      /// Metric lookups come in three scopes in this group: per game (here, keyed by gameID), per
      /// town and global.
      /// </summary>
      public virtual GetgametrackedmetricRequest Getgametrackedmetric(string accessKey, string metricName, string gameID) {
        return new GetgametrackedmetricRequest(service, accessKey, metricName, gameID);
      }

      /// <summary>
      /// The global scope needs only the metric name, with no game or town key.
      /// </summary>
      public virtual GetglobaltrackedmetricRequest Getglobaltrackedmetric(string accessKey, string metricName) {
        return new GetglobaltrackedmetricRequest(service, accessKey, metricName);
      }

      /// <summary>
      /// Same arguments as Getglobaltrackedmetric but typed to return TrackedMetricOverTime instead
      /// of TrackedMetric.
      /// </summary>
      public virtual GetglobaltrackedmetricovertimeRequest Getglobaltrackedmetricovertime(string accessKey, string metricName) {
        return new GetglobaltrackedmetricovertimeRequest(service, accessKey, metricName);
      }

      /// <summary>
      /// Key only; the result is typed as LongCollection.
      /// </summary>
      public virtual GetleveldistributionRequest Getleveldistribution(string accessKey) {
        return new GetleveldistributionRequest(service, accessKey);
      }

      /// <summary>
      /// offset is a string, not a number, while limit is a long; both are required. For example
      /// offset "0" with limit 50 sends offset=0 and limit=50 as query values.
      /// </summary>
      public virtual GetlogsRequest Getlogs(string accessKey, string offset, long limit) {
        return new GetlogsRequest(service, accessKey, offset, limit);
      }

      /// <summary>
      /// startDate and endDate are optional strings set on the returned request; nothing here
      /// constrains their format.
      /// </summary>
      public virtual GetplayereventsRequest Getplayerevents(string accessKey, string gUID) {
        return new GetplayereventsRequest(service, accessKey, gUID);
      }

      /// <summary>
      /// Same shape as Getplayerevents, including the optional date strings, but typed to return
      /// PurchaseLogResponse.
      /// </summary>
      public virtual GetplayerpurchasesRequest Getplayerpurchases(string accessKey, string gUID) {
        return new GetplayerpurchasesRequest(service, accessKey, gUID);
      }

      /// <summary>
      /// Two required strings; the result is typed as UserPremiumData.
      /// </summary>
      public virtual GetpremiumuserRequest Getpremiumuser(string accessKey, string gUID) {
        return new GetpremiumuserRequest(service, accessKey, gUID);
      }

      /// <summary>
      /// Key only; the result is typed as GetStaticDataResponse.
      /// </summary>
      public virtual GetstaticdataRequest Getstaticdata(string accessKey) {
        return new GetstaticdataRequest(service, accessKey);
      }

      /// <summary>
      /// Town-scoped counterpart of Getgametrackedmetric, keyed by townID instead of gameID.
      /// </summary>
      public virtual GettowntrackedmetricRequest Gettowntrackedmetric(string accessKey, string metricName, string townID) {
        return new GettowntrackedmetricRequest(service, accessKey, metricName, townID);
      }

      /// <summary>
      /// cash is a double here but a long in Awardbonus and Updateplayercredit; package takes the
      /// place of Awardbonus's town and wheel arguments. Both return CodeResponse.
      /// </summary>
      public virtual OfferpromotionRequest Offerpromotion(string accessKey, string gUID, string promotionID, double cash, long keys, string package, string message, long deadline) {
        return new OfferpromotionRequest(service, accessKey, gUID, promotionID, cash, keys, package, message, deadline);
      }

      /// <summary>
      /// The note text travels as a query value, not in a body.
      /// </summary>
      public virtual PlayernoteRequest Playernote(string accessKey, string gUID, string note) {
        return new PlayernoteRequest(service, accessKey, gUID, note);
      }

      /// <summary>
      /// Only the key and player id are needed.
      /// </summary>
      public virtual RefreshlevelRequest Refreshlevel(string accessKey, string gUID) {
        return new RefreshlevelRequest(service, accessKey, gUID);
      }

      /// <summary>
      /// heist is an int, not a long like most numeric arguments in this group.
      /// </summary>
      public virtual ResetheistcountRequest Resetheistcount(string accessKey, string gUID, string townID, int heist) {
        return new ResetheistcountRequest(service, accessKey, gUID, townID, heist);
      }

      /// <summary>
      /// heist and minutesIncrease are both ints; both are required.
      /// </summary>
      public virtual ResetheisttimerRequest Resetheisttimer(string accessKey, string gUID, string townID, int heist, int minutesIncrease) {
        return new ResetheisttimerRequest(service, accessKey, gUID, townID, heist, minutesIncrease);
      }

      /// <summary>
      /// canCheat is a non-nullable bool, so false is an explicit value, not an omission.
      /// </summary>
      public virtual SetcheatuserRequest Setcheatuser(string accessKey, string gUID, bool canCheat) {
        return new SetcheatuserRequest(service, accessKey, gUID, canCheat);
      }

      /// <summary>
      /// targettime is a long and is stored exactly as given.
      /// </summary>
      public virtual SetfreecredittimerRequest Setfreecredittimer(string accessKey, string gUID, long targettime) {
        return new SetfreecredittimerRequest(service, accessKey, gUID, targettime);
      }

      /// <summary>
      /// The two ids are bound to oldGUID and newGUID in this argument order; both are required.
      /// </summary>
      public virtual TransferEventLogRequest TransferEventLog(string accessKey, string oldGUID, string newGUID) {
        return new TransferEventLogRequest(service, accessKey, oldGUID, newGUID);
      }

      /// <summary>
      /// Four numeric and flag arguments besides the ids, all required; tickets appears only in
      /// this operation.
      /// </summary>
      public virtual UpdateplayercreditRequest Updateplayercredit(string accessKey, string gUID, long cash, long keys, long tickets, bool wheel) {
        return new UpdateplayercreditRequest(service, accessKey, gUID, cash, keys, tickets, wheel);
      }

      /// <summary>
      /// Only the key is required; MinVersion, MaxVersion and Platform are optional strings set on
      /// the returned request.
      /// </summary>
      public virtual UpdatesupportedversionRequest Updatesupportedversion(string accessKey) {
        return new UpdatesupportedversionRequest(service, accessKey);
      }
      /// <summary>
      /// GET to admin.advanceplayerlevel with three required query values, typed to return
      /// DidSucceed. Called with key "k", player "p1" and level 5, the query carries accessKey=k,
      /// GUID=p1 and targetLevel=5.
      /// </summary>
      public class AdvanceplayerlevelRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        /// <summary>
        /// Assigns every property before InitParameters runs. InitParameters only records parameter
        /// metadata; the values are read from these properties later, when the request is built.
        /// </summary>
        public AdvanceplayerlevelRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, double targetLevel) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          TargetLevel = targetLevel;
          InitParameters();
        }

        /// <summary>
        /// The attribute's name string, not the property name, is the query key, and it has to
        /// match the key registered in InitParameters. The private setter keeps the value fixed
        /// after construction.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// Query key is upper-case "GUID"; other operations use "Guid" or "guid", so keep the exact
        /// casing each one registers.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Non-nullable double, so it always has a value to send, zero included.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("targetLevel", Google.Apis.Util.RequestParameterType.Query)]
        public virtual double TargetLevel { get; private set; }

        /// <summary>
        /// Identifier of the operation; the URL itself comes from RestPath.
        /// </summary>
        public override string MethodName {
          get { return "advanceplayerlevel"; }
        }

        /// <summary>
        /// GET, so no request body is involved.
        /// </summary>
        public override string HttpMethod {
          get { return "GET"; }
        }

        /// <summary>
        /// A dotted path with no {placeholders}, so every value goes in the query string rather
        /// than in the path.
        /// </summary>
        public override string RestPath {
          get { return "admin.advanceplayerlevel"; }
        }

        /// <summary>
        /// Runs the base registration first, then adds one entry per query parameter. Each entry
        /// gives name, required flag and "query" location, with no default and no pattern, so
        /// values are not checked against any format here.
        /// </summary>
        protected override void InitParameters() {
          base.InitParameters();
          // Registered with the same key the property attribute uses; a mismatch would leave the
          // property and its metadata under different names.
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // Marked required like the others; as a double it can never be absent anyway.
          RequestParameters.Add(
              "targetLevel", new Google.Apis.Discovery.Parameter {
                Name = "targetLevel",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.awardbonus carrying nine required query values, typed to return CodeResponse
      /// rather than DidSucceed.
      /// </summary>
      public class AwardbonusRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.CodeResponse> {
        /// <summary>
        /// The nine values are assigned in argument order; none is validated or transformed here.
        /// </summary>
        public AwardbonusRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, string bonusID, long cash, long keys, string town, bool wheel, string message, long deadline) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          BonusID = bonusID;
          Cash = cash;
          Keys = keys;
          Town = town;
          Wheel = wheel;
          Message = message;
          Deadline = deadline;
          InitParameters();
        }

        /// <summary>
        /// Required on every admin request.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Key is "BonusID" with a capital B, while cash, keys, town, wheel, message and deadline
        /// are lower case; the server sees exactly these strings.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("BonusID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string BonusID { get; private set; }

        /// <summary>
        /// Signed long, so negative amounts are representable and pass through unchanged.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("cash", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Cash { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("keys", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Keys { get; private set; }

        /// <summary>
        /// Town is a free string here; nothing in this class checks it against known towns.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        /// <summary>
        /// Non-nullable bool: false is sent as a value, not left out.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("wheel", Google.Apis.Util.RequestParameterType.Query)]
        public virtual bool Wheel { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("message", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Message { get; private set; }

        /// <summary>
        /// deadline is a long; its unit is not defined in this code.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("deadline", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Deadline { get; private set; }

        public override string MethodName {
          get { return "awardbonus"; }
        }

        public override string HttpMethod {
          // GET even though the operation takes many values; they all go in the query string.
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.awardbonus"; }
        }

        /// <summary>
        /// Registers the nine parameters in the same order as the properties.
        /// </summary>
        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // Key casing must match the "BonusID" attribute exactly.
          RequestParameters.Add(
              "BonusID", new Google.Apis.Discovery.Parameter {
                Name = "BonusID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "cash", new Google.Apis.Discovery.Parameter {
                Name = "cash",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "keys", new Google.Apis.Discovery.Parameter {
                Name = "keys",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "town", new Google.Apis.Discovery.Parameter {
                Name = "town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // wheel is listed as required; since it is a bool it always has a value.
          RequestParameters.Add(
              "wheel", new Google.Apis.Discovery.Parameter {
                Name = "wheel",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "message", new Google.Apis.Discovery.Parameter {
                Name = "message",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "deadline", new Google.Apis.Discovery.Parameter {
                Name = "deadline",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.changelevellingrate with accessKey, GUID and a double rate, typed to return
      /// DidSucceed.
      /// </summary>
      public class ChangelevellingrateRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public ChangelevellingrateRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, double rate) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          Rate = rate;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Double, so a value such as 1.5 travels as given, without rounding.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("rate", Google.Apis.Util.RequestParameterType.Query)]
        public virtual double Rate { get; private set; }

        public override string MethodName {
          get { return "changelevellingrate"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.changelevellingrate"; }
        }

        /// <summary>
        /// Three required entries, mirroring the three constructor-set properties.
        /// </summary>
        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "rate", new Google.Apis.Discovery.Parameter {
                Name = "rate",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.cloneplayer with one required id plus two optional ones, typed to return
      /// DidSucceed. It does not override GetBody, so all of its values go in the query string.
      /// </summary>
      public class CloneplayerRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        /// <summary>
        /// Sets only the required values. OldID and Purchase stay null until the caller sets them.
        /// </summary>
        public CloneplayerRequest(Google.Apis.Services.IClientService service, string accessKey, string currentID) : base(service) {
          AccessKey = accessKey;
          CurrentID = currentID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// Optional: public setter and registered with IsRequired false. Left null, there is no
        /// value for it.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("OldID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string OldID { get; set; }

        /// <summary>
        /// Also optional and settable after construction; it has to be assigned before the request
        /// runs to be included.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Purchase", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Purchase { get; set; }

        /// <summary>
        /// The one required id besides the key, supplied through the constructor.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("CurrentID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string CurrentID { get; private set; }

        public override string MethodName {
          get { return "cloneplayer"; }
        }

        public override string HttpMethod {
          // POST with no body override, so the values travel in the query string.
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.cloneplayer"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          // The key is registered first, then the two optional ids, then the required CurrentID;
          // only the required flags differ.
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // IsRequired false matches the public setter on OldID.
          RequestParameters.Add(
              "OldID", new Google.Apis.Discovery.Parameter {
                Name = "OldID",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Purchase", new Google.Apis.Discovery.Parameter {
                Name = "Purchase",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "CurrentID", new Google.Apis.Discovery.Parameter {
                Name = "CurrentID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.commitUserCredit whose payload is a UserCredit object returned from GetBody;
      /// only accessKey is a query value. Typed to return DidSucceed.
      /// </summary>
      public class CommitUserCreditRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        /// <summary>
        /// Stores the key and the body; the body is not inspected or copied.
        /// </summary>
        public CommitUserCreditRequest(Google.Apis.Services.IClientService service, QuateTro.Apis.Midavik.v1.Data.UserCredit body, string accessKey) : base(service) {
          AccessKey = accessKey;
          Body = body;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// Private, so the payload can only arrive through the constructor. The request holds the
        /// caller's object itself, not a copy.
        /// </summary>
        private QuateTro.Apis.Midavik.v1.Data.UserCredit Body { get; set; }

        /// <summary>
        /// Supplies the payload to the base request; a null body yields null here.
        /// </summary>
        protected override object GetBody() {
          return Body;
        }

        /// <summary>
        /// MethodName uses camel case ("commitUserCredit"), unlike the all-lower-case names of most
        /// admin operations; RestPath repeats that casing.
        /// </summary>
        public override string MethodName {
          get { return "commitUserCredit"; }
        }

        public override string HttpMethod {
          // POST, carrying the body.
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.commitUserCredit"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          // The body is not a query parameter, so only accessKey is registered.
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.commitUserData with a UserData body; the same pattern as
      /// CommitUserCreditRequest with a different payload type.
      /// </summary>
      public class CommitUserDataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public CommitUserDataRequest(Google.Apis.Services.IClientService service, QuateTro.Apis.Midavik.v1.Data.UserData body, string accessKey) : base(service) {
          AccessKey = accessKey;
          Body = body;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// Holds the caller's UserData object itself; it reaches the base request through GetBody.
        /// </summary>
        private QuateTro.Apis.Midavik.v1.Data.UserData Body { get; set; }

        /// <summary>
        /// Returns the stored body as is; null stays null.
        /// </summary>
        protected override object GetBody() {
          return Body;
        }

        public override string MethodName {
          get { return "commitUserData"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.commitUserData"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.commitUserFreeCreditTimers with a UserFreeCreditTimers body and accessKey as
      /// the only query value.
      /// </summary>
      public class CommitUserFreeCreditTimersRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public CommitUserFreeCreditTimersRequest(Google.Apis.Services.IClientService service, QuateTro.Apis.Midavik.v1.Data.UserFreeCreditTimers body, string accessKey) : base(service) {
          AccessKey = accessKey;
          Body = body;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// Private holder for the timers payload; set only by the constructor.
        /// </summary>
        private QuateTro.Apis.Midavik.v1.Data.UserFreeCreditTimers Body { get; set; }

        protected override object GetBody() {
          return Body;
        }

        public override string MethodName {
          get { return "commitUserFreeCreditTimers"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.commitUserFreeCreditTimers"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.commitUserProgressionData with a UserProgressionData body; the payload type
      /// is the one UsersResource.Getuserprogressiondata returns.
      /// </summary>
      public class CommitUserProgressionDataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public CommitUserProgressionDataRequest(Google.Apis.Services.IClientService service, QuateTro.Apis.Midavik.v1.Data.UserProgressionData body, string accessKey) : base(service) {
          AccessKey = accessKey;
          Body = body;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// The progression payload, kept as the caller's instance and exposed only through GetBody.
        /// </summary>
        private QuateTro.Apis.Midavik.v1.Data.UserProgressionData Body { get; set; }

        protected override object GetBody() {
          return Body;
        }

        public override string MethodName {
          get { return "commitUserProgressionData"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.commitUserProgressionData"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.commitUserStatistics with a UserStatistics body, the same type
      /// GetUserStatisticsRequest returns.
      /// </summary>
      public class CommitUserStatisticsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public CommitUserStatisticsRequest(Google.Apis.Services.IClientService service, QuateTro.Apis.Midavik.v1.Data.UserStatistics body, string accessKey) : base(service) {
          AccessKey = accessKey;
          Body = body;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// The statistics payload; not validated before it is handed to GetBody.
        /// </summary>
        private QuateTro.Apis.Midavik.v1.Data.UserStatistics Body { get; set; }

        protected override object GetBody() {
          return Body;
        }

        public override string MethodName {
          get { return "commitUserStatistics"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.commitUserStatistics"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.commitUserTownProgression with a UserTownProgression body, the type
      /// UsersResource.Gettownprogressiondata returns for one player and town.
      /// </summary>
      public class CommitUserTownProgressionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public CommitUserTownProgressionRequest(Google.Apis.Services.IClientService service, QuateTro.Apis.Midavik.v1.Data.UserTownProgression body, string accessKey) : base(service) {
          AccessKey = accessKey;
          Body = body;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// The town progression payload, held by reference for GetBody.
        /// </summary>
        private QuateTro.Apis.Midavik.v1.Data.UserTownProgression Body { get; set; }

        protected override object GetBody() {
          return Body;
        }

        public override string MethodName {
          get { return "commitUserTownProgression"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.commitUserTownProgression"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.defineappdetail with a three-part version, an endpoint and an optional
      /// platform, typed to return DidSucceed. For version 4.10.2 the query carries MajorVersion=4,
      /// MinorVersion=10 and PatchVersion=2.
      /// </summary>
      public class DefineappdetailRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        /// <summary>
        /// Sets the five required values; Platform is left for the caller.
        /// </summary>
        public DefineappdetailRequest(Google.Apis.Services.IClientService service, string accessKey, long majorVersion, long minorVersion, long patchVersion, string endpoint) : base(service) {
          AccessKey = accessKey;
          MajorVersion = majorVersion;
          MinorVersion = minorVersion;
          PatchVersion = patchVersion;
          Endpoint = endpoint;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// Version parts are longs with capitalised keys such as "MajorVersion", unlike the
        /// lower-case "accessKey".
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("MajorVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long MajorVersion { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("MinorVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long MinorVersion { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("PatchVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long PatchVersion { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Endpoint", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Endpoint { get; private set; }

        /// <summary>
        /// Optional with a public setter; unset, it stays null.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; set; }

        public override string MethodName {
          get { return "defineappdetail"; }
        }

        public override string HttpMethod {
          // GET, so every value including the endpoint string is a query value.
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.defineappdetail"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MajorVersion", new Google.Apis.Discovery.Parameter {
                Name = "MajorVersion",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MinorVersion", new Google.Apis.Discovery.Parameter {
                Name = "MinorVersion",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "PatchVersion", new Google.Apis.Discovery.Parameter {
                Name = "PatchVersion",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Endpoint", new Google.Apis.Discovery.Parameter {
                Name = "Endpoint",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // IsRequired false here, although Platform is required in
          // DefinemoduleassetversionRequest.
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.definemoduleassetversion with nine required values and an optional Package,
      /// typed to return DidSucceed.
      /// </summary>
      public class DefinemoduleassetversionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        /// <summary>
        /// Assigns the values in the factory's argument order (minor before major); assigning by
        /// name here means the properties end up correct whatever that order.
        /// </summary>
        public DefinemoduleassetversionRequest(Google.Apis.Services.IClientService service, string accessKey, string endpoint, string platform, string name, long minor, long major, string moduleName, string mD5, long patch) : base(service) {
          AccessKey = accessKey;
          Endpoint = endpoint;
          Platform = platform;
          Name = name;
          Minor = minor;
          Major = major;
          ModuleName = moduleName;
          MD5 = mD5;
          Patch = patch;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Endpoint", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Endpoint { get; private set; }

        /// <summary>
        /// The only optional value in this request; set it on the returned object before it runs.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Package", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Package { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Name", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Name { get; private set; }

        /// <summary>
        /// Minor is stored as a long; for version 2.3.1 this holds 3.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Minor", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Minor { get; private set; }

        /// <summary>
        /// Major; for version 2.3.1 this holds 2.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Major", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Major { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("ModuleName", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string ModuleName { get; private set; }

        /// <summary>
        /// Stored and sent as given; the string is not computed or checked in this class.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("MD5", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MD5 { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Patch", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Patch { get; private set; }

        public override string MethodName {
          get { return "definemoduleassetversion"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.definemoduleassetversion"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          // Registration order differs from the constructor's assignment order, which is harmless
          // because entries are looked up by key.
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Endpoint", new Google.Apis.Discovery.Parameter {
                Name = "Endpoint",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // IsRequired false, matching Package's public setter.
          RequestParameters.Add(
              "Package", new Google.Apis.Discovery.Parameter {
                Name = "Package",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Name", new Google.Apis.Discovery.Parameter {
                Name = "Name",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Minor", new Google.Apis.Discovery.Parameter {
                Name = "Minor",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Major", new Google.Apis.Discovery.Parameter {
                Name = "Major",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "ModuleName", new Google.Apis.Discovery.Parameter {
                Name = "ModuleName",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MD5", new Google.Apis.Discovery.Parameter {
                Name = "MD5",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Patch", new Google.Apis.Discovery.Parameter {
                Name = "Patch",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getUserCreditOptions with key and player id, typed to return CreditIntervals.
      /// The method name is camel case, the RestPath repeats it.
      /// </summary>
      public class GetUserCreditOptionsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.CreditIntervals> {
        public GetUserCreditOptionsRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getUserCreditOptions"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getUserCreditOptions"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getUserStatistics, typed to return UserStatistics; its result can be fed back
      /// through CommitUserStatistics.
      /// </summary>
      public class GetUserStatisticsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UserStatistics> {
        public GetUserStatisticsRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getUserStatistics"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getUserStatistics"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getallusers with only the access key, typed to return GetAllUsersResponse.
      /// </summary>
      public class GetallusersRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.GetAllUsersResponse> {
        public GetallusersRequest(Google.Apis.Services.IClientService service, string accessKey) : base(service) {
          AccessKey = accessKey;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        public override string MethodName {
          get { return "getallusers"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getallusers"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getgametrackedmetric with metricName and gameID, both lower camel case keys,
      /// typed to return TrackedMetric.
      /// </summary>
      public class GetgametrackedmetricRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.TrackedMetric> {
        public GetgametrackedmetricRequest(Google.Apis.Services.IClientService service, string accessKey, string metricName, string gameID) : base(service) {
          AccessKey = accessKey;
          MetricName = metricName;
          GameID = gameID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("metricName", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MetricName { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("gameID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GameID { get; private set; }

        public override string MethodName {
          get { return "getgametrackedmetric"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getgametrackedmetric"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "metricName", new Google.Apis.Discovery.Parameter {
                Name = "metricName",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "gameID", new Google.Apis.Discovery.Parameter {
                Name = "gameID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getglobaltrackedmetric with only metricName besides the key; same
      /// TrackedMetric result as the game and town variants.
      /// </summary>
      public class GetglobaltrackedmetricRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.TrackedMetric> {
        public GetglobaltrackedmetricRequest(Google.Apis.Services.IClientService service, string accessKey, string metricName) : base(service) {
          AccessKey = accessKey;
          MetricName = metricName;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("metricName", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MetricName { get; private set; }

        public override string MethodName {
          get { return "getglobaltrackedmetric"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getglobaltrackedmetric"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "metricName", new Google.Apis.Discovery.Parameter {
                Name = "metricName",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getglobaltrackedmetricovertime; same parameters as the global lookup but
      /// typed to return TrackedMetricOverTime.
      /// </summary>
      public class GetglobaltrackedmetricovertimeRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.TrackedMetricOverTime> {
        public GetglobaltrackedmetricovertimeRequest(Google.Apis.Services.IClientService service, string accessKey, string metricName) : base(service) {
          AccessKey = accessKey;
          MetricName = metricName;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("metricName", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MetricName { get; private set; }

        public override string MethodName {
          get { return "getglobaltrackedmetricovertime"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getglobaltrackedmetricovertime"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "metricName", new Google.Apis.Discovery.Parameter {
                Name = "metricName",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getleveldistribution with only the key, typed to return LongCollection.
      /// </summary>
      public class GetleveldistributionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.LongCollection> {
        public GetleveldistributionRequest(Google.Apis.Services.IClientService service, string accessKey) : base(service) {
          AccessKey = accessKey;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        public override string MethodName {
          get { return "getleveldistribution"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getleveldistribution"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getlogs with key, offset and limit, typed to return LogEntries.
      /// </summary>
      public class GetlogsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.LogEntries> {
        public GetlogsRequest(Google.Apis.Services.IClientService service, string accessKey, string offset, long limit) : base(service) {
          AccessKey = accessKey;
          Offset = offset;
          Limit = limit;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// offset is a string, so a caller passes it as text (for example "0" or a value returned
        /// by a previous call).
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("offset", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Offset { get; private set; }

        /// <summary>
        /// limit is a long and always present; zero is sent as 0.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("limit", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Limit { get; private set; }

        public override string MethodName {
          get { return "getlogs"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getlogs"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "offset", new Google.Apis.Discovery.Parameter {
                Name = "offset",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "limit", new Google.Apis.Discovery.Parameter {
                Name = "limit",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getplayerevents with key and player id plus optional start and end dates,
      /// typed to return EventLogResponse.
      /// </summary>
      public class GetplayereventsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.EventLogResponse> {
        public GetplayereventsRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Optional date string with a public setter; nothing here constrains its format.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("startDate", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string StartDate { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("endDate", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string EndDate { get; set; }

        public override string MethodName {
          get { return "getplayerevents"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getplayerevents"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "startDate", new Google.Apis.Discovery.Parameter {
                Name = "startDate",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "endDate", new Google.Apis.Discovery.Parameter {
                Name = "endDate",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getplayerpurchases; same parameter set as GetplayereventsRequest, typed to
      /// return PurchaseLogResponse.
      /// </summary>
      public class GetplayerpurchasesRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.PurchaseLogResponse> {
        public GetplayerpurchasesRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Optional and unformatted, like the matching property on the events request.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("startDate", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string StartDate { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("endDate", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string EndDate { get; set; }

        public override string MethodName {
          get { return "getplayerpurchases"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getplayerpurchases"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "startDate", new Google.Apis.Discovery.Parameter {
                Name = "startDate",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "endDate", new Google.Apis.Discovery.Parameter {
                Name = "endDate",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getpremiumuser with key and player id, typed to return UserPremiumData.
      /// </summary>
      public class GetpremiumuserRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UserPremiumData> {
        public GetpremiumuserRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getpremiumuser"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getpremiumuser"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.getstaticdata with only the key, typed to return GetStaticDataResponse.
      /// </summary>
      public class GetstaticdataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.GetStaticDataResponse> {
        public GetstaticdataRequest(Google.Apis.Services.IClientService service, string accessKey) : base(service) {
          AccessKey = accessKey;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        public override string MethodName {
          get { return "getstaticdata"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.getstaticdata"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.gettowntrackedmetric with metricName and townID, typed to return
      /// TrackedMetric.
      /// </summary>
      public class GettowntrackedmetricRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.TrackedMetric> {
        public GettowntrackedmetricRequest(Google.Apis.Services.IClientService service, string accessKey, string metricName, string townID) : base(service) {
          AccessKey = accessKey;
          MetricName = metricName;
          TownID = townID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("metricName", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MetricName { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("townID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string TownID { get; private set; }

        public override string MethodName {
          get { return "gettowntrackedmetric"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.gettowntrackedmetric"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "metricName", new Google.Apis.Discovery.Parameter {
                Name = "metricName",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "townID", new Google.Apis.Discovery.Parameter {
                Name = "townID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.offerpromotion with eight required values, typed to return CodeResponse like
      /// AwardbonusRequest.
      /// </summary>
      public class OfferpromotionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.CodeResponse> {
        public OfferpromotionRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, string promotionID, double cash, long keys, string package, string message, long deadline) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          PromotionID = promotionID;
          Cash = cash;
          Keys = keys;
          Package = package;
          Message = message;
          Deadline = deadline;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("PromotionID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string PromotionID { get; private set; }

        /// <summary>
        /// cash is a double here, so 2.5 passes through, whereas AwardbonusRequest's cash is a
        /// long.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("cash", Google.Apis.Util.RequestParameterType.Query)]
        public virtual double Cash { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("keys", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Keys { get; private set; }

        /// <summary>
        /// package is a lower-case key, distinct from the capitalised "Package" used in appdetails
        /// requests.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("package", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Package { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("message", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Message { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("deadline", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Deadline { get; private set; }

        public override string MethodName {
          get { return "offerpromotion"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.offerpromotion"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "PromotionID", new Google.Apis.Discovery.Parameter {
                Name = "PromotionID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "cash", new Google.Apis.Discovery.Parameter {
                Name = "cash",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "keys", new Google.Apis.Discovery.Parameter {
                Name = "keys",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "package", new Google.Apis.Discovery.Parameter {
                Name = "package",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "message", new Google.Apis.Discovery.Parameter {
                Name = "message",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "deadline", new Google.Apis.Discovery.Parameter {
                Name = "deadline",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.playernote carrying the note as a query value; there is no GetBody override,
      /// so nothing goes in a body.
      /// </summary>
      public class PlayernoteRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public PlayernoteRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, string note) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          Note = note;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// The note text is a required query string; its length or content is not checked here.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("note", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Note { get; private set; }

        public override string MethodName {
          get { return "playernote"; }
        }

        public override string HttpMethod {
          // POST without a body: all three values ride in the query string.
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.playernote"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "note", new Google.Apis.Discovery.Parameter {
                Name = "note",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.refreshlevel with key and player id only, typed to return DidSucceed.
      /// </summary>
      public class RefreshlevelRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public RefreshlevelRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "refreshlevel"; }
        }

        public override string HttpMethod {
          // POST with no body override, so both values go in the query string.
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.refreshlevel"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.resetheistcount with key, player, TownID and an int Heist, typed to return
      /// DidSucceed.
      /// </summary>
      public class ResetheistcountRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public ResetheistcountRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, string townID, int heist) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          TownID = townID;
          Heist = heist;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("TownID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string TownID { get; private set; }

        /// <summary>
        /// An int, unlike the long numeric values elsewhere in this group; a value above
        /// int.MaxValue cannot be passed in.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Heist", Google.Apis.Util.RequestParameterType.Query)]
        public virtual int Heist { get; private set; }

        public override string MethodName {
          get { return "resetheistcount"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.resetheistcount"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "TownID", new Google.Apis.Discovery.Parameter {
                Name = "TownID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Heist", new Google.Apis.Discovery.Parameter {
                Name = "Heist",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.resetheisttimer; the same keys as ResetheistcountRequest plus
      /// MinutesIncrease.
      /// </summary>
      public class ResetheisttimerRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public ResetheisttimerRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, string townID, int heist, int minutesIncrease) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          TownID = townID;
          Heist = heist;
          MinutesIncrease = minutesIncrease;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("TownID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string TownID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Heist", Google.Apis.Util.RequestParameterType.Query)]
        public virtual int Heist { get; private set; }

        /// <summary>
        /// Int like Heist; a negative value compiles and is stored as given.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("MinutesIncrease", Google.Apis.Util.RequestParameterType.Query)]
        public virtual int MinutesIncrease { get; private set; }

        public override string MethodName {
          get { return "resetheisttimer"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.resetheisttimer"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "TownID", new Google.Apis.Discovery.Parameter {
                Name = "TownID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Heist", new Google.Apis.Discovery.Parameter {
                Name = "Heist",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MinutesIncrease", new Google.Apis.Discovery.Parameter {
                Name = "MinutesIncrease",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.setcheatuser with a required bool CanCheat, typed to return DidSucceed.
      /// </summary>
      public class SetcheatuserRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public SetcheatuserRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, bool canCheat) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          CanCheat = canCheat;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Non-nullable bool, so each call states true or false explicitly.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("CanCheat", Google.Apis.Util.RequestParameterType.Query)]
        public virtual bool CanCheat { get; private set; }

        public override string MethodName {
          get { return "setcheatuser"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.setcheatuser"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "CanCheat", new Google.Apis.Discovery.Parameter {
                Name = "CanCheat",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.setfreecredittimer with a long target time, typed to return DidSucceed.
      /// </summary>
      public class SetfreecredittimerRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public SetfreecredittimerRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, long targettime) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          Targettime = targettime;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// The key is all lower case ("targettime") while the property is Targettime.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("targettime", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Targettime { get; private set; }

        public override string MethodName {
          get { return "setfreecredittimer"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.setfreecredittimer"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "targettime", new Google.Apis.Discovery.Parameter {
                Name = "targettime",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// PUT to admin.transferEventLog with oldGUID and newGUID, typed to return DidSucceed.
      /// </summary>
      public class TransferEventLogRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public TransferEventLogRequest(Google.Apis.Services.IClientService service, string accessKey, string oldGUID, string newGUID) : base(service) {
          AccessKey = accessKey;
          OldGUID = oldGUID;
          NewGUID = newGUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("oldGUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string OldGUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("newGUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string NewGUID { get; private set; }

        public override string MethodName {
          get { return "transferEventLog"; }
        }

        public override string HttpMethod {
          // PUT, the only admin operation using that verb; there is still no body.
          get { return "PUT"; }
        }

        public override string RestPath {
          get { return "admin.transferEventLog"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "oldGUID", new Google.Apis.Discovery.Parameter {
                Name = "oldGUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "newGUID", new Google.Apis.Discovery.Parameter {
                Name = "newGUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to admin.updateplayercredit with cash, keys and tickets as longs and a required wheel
      /// flag.
      /// </summary>
      public class UpdateplayercreditRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public UpdateplayercreditRequest(Google.Apis.Services.IClientService service, string accessKey, string gUID, long cash, long keys, long tickets, bool wheel) : base(service) {
          AccessKey = accessKey;
          GUID = gUID;
          Cash = cash;
          Keys = keys;
          Tickets = tickets;
          Wheel = wheel;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("cash", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Cash { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("keys", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Keys { get; private set; }

        /// <summary>
        /// Long like cash and keys; tickets appears only in this request.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("tickets", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Tickets { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("wheel", Google.Apis.Util.RequestParameterType.Query)]
        public virtual bool Wheel { get; private set; }

        public override string MethodName {
          get { return "updateplayercredit"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "admin.updateplayercredit"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "cash", new Google.Apis.Discovery.Parameter {
                Name = "cash",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "keys", new Google.Apis.Discovery.Parameter {
                Name = "keys",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "tickets", new Google.Apis.Discovery.Parameter {
                Name = "tickets",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "wheel", new Google.Apis.Discovery.Parameter {
                Name = "wheel",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to admin.updatesupportedversion where only the key is required; the three version and
      /// platform strings are optional.
      /// </summary>
      public class UpdatesupportedversionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public UpdatesupportedversionRequest(Google.Apis.Services.IClientService service, string accessKey) : base(service) {
          AccessKey = accessKey;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("accessKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string AccessKey { get; private set; }

        /// <summary>
        /// Optional version string with a public setter; left null, it is not filled in.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("MinVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MinVersion { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("MaxVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MaxVersion { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; set; }

        public override string MethodName {
          get { return "updatesupportedversion"; }
        }

        public override string HttpMethod {
          // POST, but without a body override, so the optional strings also go in the query
          // string.
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "admin.updatesupportedversion"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "accessKey", new Google.Apis.Discovery.Parameter {
                Name = "accessKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // IsRequired false for MinVersion, MaxVersion and Platform alike.
          RequestParameters.Add(
              "MinVersion", new Google.Apis.Discovery.Parameter {
                Name = "MinVersion",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MaxVersion", new Google.Apis.Discovery.Parameter {
                Name = "MaxVersion",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
    }
    /// <summary>
    /// Factory group for the appdetails.* operations. None of them takes an access key; they
    /// identify data by package, platform, name and version values instead.
    /// </summary>
    public class AppdetailsResource {
      /// <summary>
      /// Matches the "appdetails." prefix of each RestPath in this group.
      /// </summary>
      private const string Resource = "appdetails";
      private readonly Google.Apis.Services.IClientService service;
      public AppdetailsResource(Google.Apis.Services.IClientService service) {
        this.service = service;
      }
      /// <summary>
      /// Takes the version and the app version as two separate longs; mD5 becomes the MD5 query
      /// value.
      /// </summary>
      public virtual DefineassetversionRequest Defineassetversion(string package, string platform, string name, long version, long appVersion, string mD5) {
        return new DefineassetversionRequest(service, package, platform, name, version, appVersion, mD5);
      }

      /// <summary>
      /// version is a long here, whereas Getdetails takes its version as a string.
      /// </summary>
      public virtual GetassetversionsRequest Getassetversions(string package, string platform, long version) {
        return new GetassetversionsRequest(service, package, platform, version);
      }

      /// <summary>
      /// Needs only the platform.
      /// </summary>
      public virtual GetcurrentservercompatibilityRequest Getcurrentservercompatibility(string platform) {
        return new GetcurrentservercompatibilityRequest(service, platform);
      }

      /// <summary>
      /// All three arguments are strings, including version.
      /// </summary>
      public virtual GetdetailsRequest Getdetails(string package, string platform, string version) {
        return new GetdetailsRequest(service, package, platform, version);
      }

      /// <summary>
      /// ModuleName and Package are optional and set on the returned request; endpoint, platform
      /// and both version numbers are required.
      /// </summary>
      public virtual GetmoduleassetversionsRequest Getmoduleassetversions(string endpoint, string platform, long majorVersion, long minorVersion) {
        return new GetmoduleassetversionsRequest(service, endpoint, platform, majorVersion, minorVersion);
      }

      /// <summary>
      /// No arguments at all; guid and Platform are optional settable properties.
      /// </summary>
      public virtual GetstoredataRequest Getstoredata() {
        return new GetstoredataRequest(service);
      }
      /// <summary>
      /// POST to appdetails.defineassetversion with six required query values and no body override,
      /// typed to return DidSucceed.
      /// </summary>
      public class DefineassetversionRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DidSucceed> {
        public DefineassetversionRequest(Google.Apis.Services.IClientService service, string package, string platform, string name, long version, long appVersion, string mD5) : base(service) {
          Package = package;
          Platform = platform;
          Name = name;
          Version = version;
          AppVersion = appVersion;
          MD5 = mD5;
          InitParameters();
        }

        /// <summary>
        /// Capitalised "Package" key, unlike the lower-case "package" in OfferpromotionRequest.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Package", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Package { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Name", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Name { get; private set; }

        /// <summary>
        /// A single long version number, alongside a separate AppVersion long.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Version", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Version { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("AppVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long AppVersion { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("MD5", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string MD5 { get; private set; }

        public override string MethodName {
          get { return "defineassetversion"; }
        }

        public override string HttpMethod {
          // POST with no GetBody override, so the six values go in the query string.
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "appdetails.defineassetversion"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Package", new Google.Apis.Discovery.Parameter {
                Name = "Package",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Name", new Google.Apis.Discovery.Parameter {
                Name = "Name",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Version", new Google.Apis.Discovery.Parameter {
                Name = "Version",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "AppVersion", new Google.Apis.Discovery.Parameter {
                Name = "AppVersion",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MD5", new Google.Apis.Discovery.Parameter {
                Name = "MD5",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to appdetails.getassetversions with Package, Platform and a long Version, typed to
      /// return GetAssetVersionsResponse.
      /// </summary>
      public class GetassetversionsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.GetAssetVersionsResponse> {
        public GetassetversionsRequest(Google.Apis.Services.IClientService service, string package, string platform, long version) : base(service) {
          Package = package;
          Platform = platform;
          Version = version;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Package", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Package { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; private set; }

        /// <summary>
        /// Long here; the same key carries a string in GetdetailsRequest.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Version", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long Version { get; private set; }

        public override string MethodName {
          get { return "getassetversions"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "appdetails.getassetversions"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Package", new Google.Apis.Discovery.Parameter {
                Name = "Package",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Version", new Google.Apis.Discovery.Parameter {
                Name = "Version",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to appdetails.getcurrentservercompatibility with Platform as the only parameter, typed
      /// to return VersionData.
      /// </summary>
      public class GetcurrentservercompatibilityRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.VersionData> {
        public GetcurrentservercompatibilityRequest(Google.Apis.Services.IClientService service, string platform) : base(service) {
          Platform = platform;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; private set; }

        public override string MethodName {
          get { return "getcurrentservercompatibility"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "appdetails.getcurrentservercompatibility"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to appdetails.getdetails with Package, Platform and Version all as strings, typed to
      /// return AppDetailsResponse.
      /// </summary>
      public class GetdetailsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.AppDetailsResponse> {
        public GetdetailsRequest(Google.Apis.Services.IClientService service, string package, string platform, string version) : base(service) {
          Package = package;
          Platform = platform;
          Version = version;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Package", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Package { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; private set; }

        /// <summary>
        /// String version, so a value like "1.2.3" can be sent whole, unlike the long Version of
        /// GetassetversionsRequest.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Version", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Version { get; private set; }

        public override string MethodName {
          get { return "getdetails"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "appdetails.getdetails"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Package", new Google.Apis.Discovery.Parameter {
                Name = "Package",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Version", new Google.Apis.Discovery.Parameter {
                Name = "Version",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to appdetails.getmoduleassetversions with four required values and two optional ones,
      /// typed to return GetModuleAssetVersionsResponse.
      /// </summary>
      public class GetmoduleassetversionsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.GetModuleAssetVersionsResponse> {
        public GetmoduleassetversionsRequest(Google.Apis.Services.IClientService service, string endpoint, string platform, long majorVersion, long minorVersion) : base(service) {
          Endpoint = endpoint;
          Platform = platform;
          MajorVersion = majorVersion;
          MinorVersion = minorVersion;
          InitParameters();
        }

        /// <summary>
        /// Optional; set after construction to narrow the request, or leave null.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("ModuleName", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string ModuleName { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Endpoint", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Endpoint { get; private set; }

        /// <summary>
        /// Optional here, while DefineassetversionRequest requires Package.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Package", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Package { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("MajorVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long MajorVersion { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("MinorVersion", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long MinorVersion { get; private set; }

        public override string MethodName {
          get { return "getmoduleassetversions"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "appdetails.getmoduleassetversions"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          // The optional ModuleName is registered first; registration order does not matter since
          // entries are keyed by name.
          RequestParameters.Add(
              "ModuleName", new Google.Apis.Discovery.Parameter {
                Name = "ModuleName",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Endpoint", new Google.Apis.Discovery.Parameter {
                Name = "Endpoint",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Package", new Google.Apis.Discovery.Parameter {
                Name = "Package",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MajorVersion", new Google.Apis.Discovery.Parameter {
                Name = "MajorVersion",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "MinorVersion", new Google.Apis.Discovery.Parameter {
                Name = "MinorVersion",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to appdetails.getstoredata with no required parameters, typed to return
      /// GetStoreDataResponse.
      /// </summary>
      public class GetstoredataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.GetStoreDataResponse> {
        /// <summary>
        /// Has nothing to assign; it only registers the two optional parameters.
        /// </summary>
        public GetstoredataRequest(Google.Apis.Services.IClientService service) : base(service) {
          InitParameters();
        }

        /// <summary>
        /// The key is all lower case ("guid"), while the games and users requests use "Guid" or
        /// "GUID".
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; set; }

        public override string MethodName {
          get { return "getstoredata"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "appdetails.getstoredata"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          // Both entries are optional, so an unmodified request registers no required values.
          RequestParameters.Add(
              "guid", new Google.Apis.Discovery.Parameter {
                Name = "guid",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
    }
    /// <summary>
    /// Factory group for the games.* operations: heists, slot sessions, stakes tables and game
    /// information. No factory here takes an access key.
    /// </summary>
    public class GamesResource {
      /// <summary>
      /// Matches the "games." prefix of every RestPath in this group.
      /// </summary>
      private const string Resource = "games";
      private readonly Google.Apis.Services.IClientService service;
      public GamesResource(Google.Apis.Services.IClientService service) {
        this.service = service;
      }
      /// <summary>
      /// gUID and voucherKey are required; ClaimedPercent and ClaimedAmount are nullable and set
      /// afterwards.
      /// </summary>
      public virtual ClaimheistvoucherRequest Claimheistvoucher(string gUID, string voucherKey) {
        return new ClaimheistvoucherRequest(service, gUID, voucherKey);
      }

      /// <summary>
      /// Takes only the player id.
      /// </summary>
      public virtual EndSlotSessionRequest EndSlotSession(string guid) {
        return new EndSlotSessionRequest(service, guid);
      }

      /// <summary>
      /// Staging and Platform are optional and set on the returned request.
      /// </summary>
      public virtual GetGameURLRequest GetGameURL(string guid, string game) {
        return new GetGameURLRequest(service, guid, game);
      }

      /// <summary>
      /// Game-scoped stakes; GetTownStakesTable is the town-scoped variant.
      /// </summary>
      public virtual GetStakesTableRequest GetStakesTable(string guid, string game) {
        return new GetStakesTableRequest(service, guid, game);
      }

      /// <summary>
      /// Town-scoped counterpart of GetStakesTable, typed to return TownStakes.
      /// </summary>
      public virtual GetTownStakesTableRequest GetTownStakesTable(string guid, string town) {
        return new GetTownStakesTableRequest(service, guid, town);
      }

      /// <summary>
      /// Looks a game up by its id alone.
      /// </summary>
      public virtual GetgameinfoRequest Getgameinfo(string gameID) {
        return new GetgameinfoRequest(service, gameID);
      }

      /// <summary>
      /// Same single argument as Getgameinfo but typed to return HeistInfo.
      /// </summary>
      public virtual GetheistinfoRequest Getheistinfo(string gameID) {
        return new GetheistinfoRequest(service, gameID);
      }

      /// <summary>
      /// cheat is a required string argument.
      /// </summary>
      public virtual PlayheistRequest Playheist(string heistID, string gUID, string cheat) {
        return new PlayheistRequest(service, heistID, gUID, cheat);
      }

      /// <summary>
      /// cashChange is a signed long, so negative values pass through; TransactionID is optional
      /// and set afterwards.
      /// </summary>
      public virtual ProcessSpinDataRequest ProcessSpinData(string guid, long cashChange, string gameName) {
        return new ProcessSpinDataRequest(service, guid, cashChange, gameName);
      }

      /// <summary>
      /// Takes the player id and a game name.
      /// </summary>
      public virtual StartSlotSessionRequest StartSlotSession(string guid, string game) {
        return new StartSlotSessionRequest(service, guid, game);
      }
      /// <summary>
      /// GET to games.claimheistvoucher with required GUID and VoucherKey and two optional nullable
      /// amounts, typed to return HeistVoucherClaimResponse.
      /// </summary>
      public class ClaimheistvoucherRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.HeistVoucherClaimResponse> {
        public ClaimheistvoucherRequest(Google.Apis.Services.IClientService service, string gUID, string voucherKey) : base(service) {
          GUID = gUID;
          VoucherKey = voucherKey;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("VoucherKey", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string VoucherKey { get; private set; }

        /// <summary>
        /// double? rather than double, so null (nothing set) stays distinct from 0.0.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("ClaimedPercent", Google.Apis.Util.RequestParameterType.Query)]
        public virtual double? ClaimedPercent { get; set; }

        /// <summary>
        /// long? for the same reason; 0 is a real value, null means unset.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("ClaimedAmount", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long? ClaimedAmount { get; set; }

        public override string MethodName {
          get { return "claimheistvoucher"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "games.claimheistvoucher"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "VoucherKey", new Google.Apis.Discovery.Parameter {
                Name = "VoucherKey",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "ClaimedPercent", new Google.Apis.Discovery.Parameter {
                Name = "ClaimedPercent",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "ClaimedAmount", new Google.Apis.Discovery.Parameter {
                Name = "ClaimedAmount",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to games.EndSlotSession with Guid only, typed to return a plain string rather than a
      /// data class.
      /// </summary>
      public class EndSlotSessionRequest : MidavikBaseServiceRequest<System.String> {
        public EndSlotSessionRequest(Google.Apis.Services.IClientService service, string guid) : base(service) {
          Guid = guid;
          InitParameters();
        }

        /// <summary>
        /// "Guid" casing, unlike the "GUID" key used by heist and voucher requests.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        public override string MethodName {
          get { return "endSlotSession"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          // The RestPath uses Pascal case ("EndSlotSession") while MethodName is camel case; the
          // RestPath string is the one that forms the address.
          get { return "games.EndSlotSession"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to games.GetGameURL with required Guid and Game plus optional Staging and Platform,
      /// typed to return GameLaunchURLResponse.
      /// </summary>
      public class GetGameURLRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.GameLaunchURLResponse> {
        public GetGameURLRequest(Google.Apis.Services.IClientService service, string guid, string game) : base(service) {
          Guid = guid;
          Game = game;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Game", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Game { get; private set; }

        /// <summary>
        /// bool? so the flag can be omitted entirely; false is an explicit value distinct from
        /// null.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Staging", Google.Apis.Util.RequestParameterType.Query)]
        public virtual bool? Staging { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; set; }

        public override string MethodName {
          get { return "getGameURL"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "games.GetGameURL"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Game", new Google.Apis.Discovery.Parameter {
                Name = "Game",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Staging", new Google.Apis.Discovery.Parameter {
                Name = "Staging",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to games.GetStakesTable with Guid and Game, typed to return CurrentStakes.
      /// </summary>
      public class GetStakesTableRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.CurrentStakes> {
        public GetStakesTableRequest(Google.Apis.Services.IClientService service, string guid, string game) : base(service) {
          Guid = guid;
          Game = game;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Game", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Game { get; private set; }

        public override string MethodName {
          get { return "getStakesTable"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "games.GetStakesTable"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Game", new Google.Apis.Discovery.Parameter {
                Name = "Game",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to games.GetTownStakesTable with Guid and Town, typed to return TownStakes.
      /// </summary>
      public class GetTownStakesTableRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.TownStakes> {
        public GetTownStakesTableRequest(Google.Apis.Services.IClientService service, string guid, string town) : base(service) {
          Guid = guid;
          Town = town;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        public override string MethodName {
          get { return "getTownStakesTable"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "games.GetTownStakesTable"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Town", new Google.Apis.Discovery.Parameter {
                Name = "Town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to games.getgameinfo keyed only by GameID, typed to return SlotGameReference.
      /// </summary>
      public class GetgameinfoRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.SlotGameReference> {
        public GetgameinfoRequest(Google.Apis.Services.IClientService service, string gameID) : base(service) {
          GameID = gameID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GameID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GameID { get; private set; }

        public override string MethodName {
          get { return "getgameinfo"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "games.getgameinfo"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GameID", new Google.Apis.Discovery.Parameter {
                Name = "GameID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to games.getheistinfo keyed only by GameID, typed to return HeistInfo.
      /// </summary>
      public class GetheistinfoRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.HeistInfo> {
        public GetheistinfoRequest(Google.Apis.Services.IClientService service, string gameID) : base(service) {
          GameID = gameID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GameID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GameID { get; private set; }

        public override string MethodName {
          get { return "getheistinfo"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "games.getheistinfo"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GameID", new Google.Apis.Discovery.Parameter {
                Name = "GameID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to games.playheist with heistID, GUID and Cheat, all required, typed to return
      /// HeistInstanceResponse.
      /// </summary>
      public class PlayheistRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.HeistInstanceResponse> {
        public PlayheistRequest(Google.Apis.Services.IClientService service, string heistID, string gUID, string cheat) : base(service) {
          HeistID = heistID;
          GUID = gUID;
          Cheat = cheat;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("heistID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string HeistID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Required string, so the caller must pass a value even when no cheat is intended; nothing
        /// here defines which values are meaningful.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Cheat", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Cheat { get; private set; }

        public override string MethodName {
          get { return "playheist"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "games.playheist"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "heistID", new Google.Apis.Discovery.Parameter {
                Name = "heistID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Cheat", new Google.Apis.Discovery.Parameter {
                Name = "Cheat",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to games.ProcessSpinData with Guid, CashChange and GameName required and
      /// TransactionID optional, typed to return a plain string. No body: all values are query
      /// values.
      /// </summary>
      public class ProcessSpinDataRequest : MidavikBaseServiceRequest<System.String> {
        public ProcessSpinDataRequest(Google.Apis.Services.IClientService service, string guid, long cashChange, string gameName) : base(service) {
          Guid = guid;
          CashChange = cashChange;
          GameName = gameName;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        /// <summary>
        /// Signed long; a change of -200 is sent as CashChange=-200.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("CashChange", Google.Apis.Util.RequestParameterType.Query)]
        public virtual long CashChange { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("GameName", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GameName { get; private set; }

        /// <summary>
        /// Optional string; set it before execution to include it.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("TransactionID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string TransactionID { get; set; }

        public override string MethodName {
          get { return "processSpinData"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "games.ProcessSpinData"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "CashChange", new Google.Apis.Discovery.Parameter {
                Name = "CashChange",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "GameName", new Google.Apis.Discovery.Parameter {
                Name = "GameName",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "TransactionID", new Google.Apis.Discovery.Parameter {
                Name = "TransactionID",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to games.StartSlotSession with Guid and Game, typed to return a plain string like
      /// EndSlotSessionRequest.
      /// </summary>
      public class StartSlotSessionRequest : MidavikBaseServiceRequest<System.String> {
        public StartSlotSessionRequest(Google.Apis.Services.IClientService service, string guid, string game) : base(service) {
          Guid = guid;
          Game = game;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Game", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Game { get; private set; }

        public override string MethodName {
          get { return "startSlotSession"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "games.StartSlotSession"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Game", new Google.Apis.Discovery.Parameter {
                Name = "Game",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
    }
    /// <summary>
    /// Factory group for the users.* operations: per-player credit, progression, towns, purchases
    /// and messages. No factory here takes an access key.
    /// </summary>
    public class UsersResource {
      /// <summary>
      /// Matches the "users." prefix of every RestPath in this group.
      /// </summary>
      private const string Resource = "users";
      private readonly Google.Apis.Services.IClientService service;
      public UsersResource(Google.Apis.Services.IClientService service) {
        this.service = service;
      }
      /// <summary>
      /// creditType and value are ints; both are required.
      /// </summary>
      public virtual AddusercreditRequest Addusercredit(string gUID, int creditType, int value) {
        return new AddusercreditRequest(service, gUID, creditType, value);
      }

      /// <summary>
      /// No arguments; the request registers no parameters of its own.
      /// </summary>
      public virtual AllTownDataRequest AllTownData() {
        return new AllTownDataRequest(service);
      }

      /// <summary>
      /// Only the player id is required; Platform and Version are optional and set afterwards.
      /// </summary>
      public virtual AnnounceRequest Announce(string gUID) {
        return new AnnounceRequest(service, gUID);
      }

      /// <summary>
      /// Same arguments and response type as Announce, under a different method and path.
      /// </summary>
      public virtual AnnounceplusRequest Announceplus(string gUID) {
        return new AnnounceplusRequest(service, gUID);
      }

      /// <summary>
      /// type is an int selecting what to claim; it is stored as given.
      /// </summary>
      public virtual ClaimfreecreditRequest Claimfreecredit(string gUID, int type) {
        return new ClaimfreecreditRequest(service, gUID, type);
      }

      /// <summary>
      /// Player id only; sent with PUT.
      /// </summary>
      public virtual ConfirmhighrollerRequest Confirmhighroller(string gUID) {
        return new ConfirmhighrollerRequest(service, gUID);
      }

      /// <summary>
      /// The body is a PurchaseConfirmation; gUID, pKG, discountCode and platform are all required
      /// query values.
      /// </summary>
      public virtual ConfirmpurchaseRequest Confirmpurchase(QuateTro.Apis.Midavik.v1.Data.PurchaseConfirmation body, string gUID, string pKG, string discountCode, string platform) {
        return new ConfirmpurchaseRequest(service, body, gUID, pKG, discountCode, platform);
      }

      /// <summary>
      /// Player id only; sent with PUT like Confirmhighroller.
      /// </summary>
      public virtual ConfirmvipRequest Confirmvip(string gUID) {
        return new ConfirmvipRequest(service, gUID);
      }

      /// <summary>
      /// resetTime is a bool and wheelCount an int, both required.
      /// </summary>
      public virtual ForcecreditwheelRequest Forcecreditwheel(string gUID, bool resetTime, int wheelCount) {
        return new ForcecreditwheelRequest(service, gUID, resetTime, wheelCount);
      }

      /// <summary>
      /// unLock is a required bool; this PUT operation returns a plain string, unlike the GET
      /// Requestgameunlock.
      /// </summary>
      public virtual ForcegameunlockRequest Forcegameunlock(string gUID, string game, string town, bool unLock) {
        return new ForcegameunlockRequest(service, gUID, game, town, unLock);
      }

      /// <summary>
      /// Uses the "Guid" key casing.
      /// </summary>
      public virtual GetLevelUpBonusRequest GetLevelUpBonus(string guid) {
        return new GetLevelUpBonusRequest(service, guid);
      }

      /// <summary>
      /// Uses the "Guid" key casing as well.
      /// </summary>
      public virtual GetMessagesRequest GetMessages(string guid) {
        return new GetMessagesRequest(service, guid);
      }

      /// <summary>
      /// Typed to return UserCredit, the type AdminResource.CommitUserCredit posts.
      /// </summary>
      public virtual GetcreditRequest Getcredit(string gUID) {
        return new GetcreditRequest(service, gUID);
      }

      /// <summary>
      /// Player id only; typed to return DefaultStakeResponse.
      /// </summary>
      public virtual GetdefaultstakeRequest Getdefaultstake(string gUID) {
        return new GetdefaultstakeRequest(service, gUID);
      }

      /// <summary>
      /// Typed to return UserFreeCreditTimers, the payload type of
      /// AdminResource.CommitUserFreeCreditTimers.
      /// </summary>
      public virtual GetfreecredittimersRequest Getfreecredittimers(string gUID) {
        return new GetfreecredittimersRequest(service, gUID);
      }

      /// <summary>
      /// Player id only; typed to return FreeCreditWheelValuesResponse.
      /// </summary>
      public virtual GetfreecreditwheelsRequest Getfreecreditwheels(string gUID) {
        return new GetfreecreditwheelsRequest(service, gUID);
      }

      /// <summary>
      /// Player id only; typed to return HighRollerThresholdResponse.
      /// </summary>
      public virtual GethighrollerthresholdRequest Gethighrollerthreshold(string gUID) {
        return new GethighrollerthresholdRequest(service, gUID);
      }

      /// <summary>
      /// Player id only; typed to return LevelProgressResponse.
      /// </summary>
      public virtual GetplayerprogressRequest Getplayerprogress(string gUID) {
        return new GetplayerprogressRequest(service, gUID);
      }

      /// <summary>
      /// Takes only a town name, with no player id.
      /// </summary>
      public virtual GettowndataRequest Gettowndata(string town) {
        return new GettowndataRequest(service, town);
      }

      /// <summary>
      /// Needs both player id and town; the result type matches
      /// AdminResource.CommitUserTownProgression's body.
      /// </summary>
      public virtual GettownprogressiondataRequest Gettownprogressiondata(string gUID, string town) {
        return new GettownprogressiondataRequest(service, gUID, town);
      }

      /// <summary>
      /// Typed to return UserData, the payload type of AdminResource.CommitUserData.
      /// </summary>
      public virtual GetuserdataRequest Getuserdata(string gUID) {
        return new GetuserdataRequest(service, gUID);
      }

      /// <summary>
      /// Typed to return UserProgressionData, the payload type of
      /// AdminResource.CommitUserProgressionData.
      /// </summary>
      public virtual GetuserprogressiondataRequest Getuserprogressiondata(string gUID) {
        return new GetuserprogressiondataRequest(service, gUID);
      }

      /// <summary>
      /// Player id only; typed to return VIPThresholdResponse.
      /// </summary>
      public virtual GetvipthresholdRequest Getvipthreshold(string gUID) {
        return new GetvipthresholdRequest(service, gUID);
      }

      /// <summary>
      /// Same arguments and ChangeTownResponse result as Requesttowntravel, under a different path.
      /// </summary>
      public virtual MakeactivetownRequest Makeactivetown(string gUID, string town) {
        return new MakeactivetownRequest(service, gUID, town);
      }

      /// <summary>
      /// code is sent under a lower-case "code" key.
      /// </summary>
      public virtual RedeemMessageBonusRequest RedeemMessageBonus(string guid, string code) {
        return new RedeemMessageBonusRequest(service, guid, code);
      }

      /// <summary>
      /// GET counterpart to Forcegameunlock, without the unlock flag and typed to return
      /// UnlockGameResponse.
      /// </summary>
      public virtual RequestgameunlockRequest Requestgameunlock(string gUID, string game, string town) {
        return new RequestgameunlockRequest(service, gUID, game, town);
      }

      /// <summary>
      /// Same arguments and result type as Makeactivetown.
      /// </summary>
      public virtual RequesttowntravelRequest Requesttowntravel(string gUID, string town) {
        return new RequesttowntravelRequest(service, gUID, town);
      }
      /// <summary>
      /// PUT to users.addusercredit with GUID, CreditType and Value, typed to return a plain
      /// string.
      /// </summary>
      public class AddusercreditRequest : MidavikBaseServiceRequest<System.String> {
        public AddusercreditRequest(Google.Apis.Services.IClientService service, string gUID, int creditType, int value) : base(service) {
          GUID = gUID;
          CreditType = creditType;
          Value = value;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// int, so values outside the int range cannot be passed in.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("CreditType", Google.Apis.Util.RequestParameterType.Query)]
        public virtual int CreditType { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Value", Google.Apis.Util.RequestParameterType.Query)]
        public virtual int Value { get; private set; }

        public override string MethodName {
          get { return "addusercredit"; }
        }

        public override string HttpMethod {
          // PUT with no body override; the three values travel in the query string.
          get { return "PUT"; }
        }

        public override string RestPath {
          get { return "users.addusercredit"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "CreditType", new Google.Apis.Discovery.Parameter {
                Name = "CreditType",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Value", new Google.Apis.Discovery.Parameter {
                Name = "Value",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.allTownData with no parameters at all, typed to return AllTownsResponse.
      /// </summary>
      public class AllTownDataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.AllTownsResponse> {
        public AllTownDataRequest(Google.Apis.Services.IClientService service) : base(service) {
          InitParameters();
        }

        public override string MethodName {
          get { return "allTownData"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.allTownData"; }
        }

        /// <summary>
        /// Only the base registration runs; this request adds no parameters of its own.
        /// </summary>
        protected override void InitParameters() {
          base.InitParameters();
        }
      }
      /// <summary>
      /// GET to users.announce with a required GUID and optional Platform and Version, typed to
      /// return InitialConnectionResponse.
      /// </summary>
      public class AnnounceRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.InitialConnectionResponse> {
        public AnnounceRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Optional; set on the returned request to include it, or leave it null.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Version", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Version { get; set; }

        public override string MethodName {
          get { return "announce"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.announce"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Version", new Google.Apis.Discovery.Parameter {
                Name = "Version",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.announceplus; the same parameters and response type as AnnounceRequest,
      /// differing only in MethodName and RestPath.
      /// </summary>
      public class AnnounceplusRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.InitialConnectionResponse> {
        public AnnounceplusRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; set; }

        [Google.Apis.Util.RequestParameterAttribute("Version", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Version { get; set; }

        public override string MethodName {
          get { return "announceplus"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.announceplus"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Version", new Google.Apis.Discovery.Parameter {
                Name = "Version",
                IsRequired = false,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.claimfreecredit with GUID and an int under the lower-case "type" key, typed
      /// to return ClaimFreeCreditResponse.
      /// </summary>
      public class ClaimfreecreditRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.ClaimFreeCreditResponse> {
        public ClaimfreecreditRequest(Google.Apis.Services.IClientService service, string gUID, int type) : base(service) {
          GUID = gUID;
          Type = type;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Lower-case "type" key while GUID stays upper case.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("type", Google.Apis.Util.RequestParameterType.Query)]
        public virtual int Type { get; private set; }

        public override string MethodName {
          get { return "claimfreecredit"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.claimfreecredit"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "type", new Google.Apis.Discovery.Parameter {
                Name = "type",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// PUT to users.confirmhighroller with only GUID, typed to return HighRollerCheckResponse.
      /// </summary>
      public class ConfirmhighrollerRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.HighRollerCheckResponse> {
        public ConfirmhighrollerRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "confirmhighroller"; }
        }

        public override string HttpMethod {
          // PUT with no body.
          get { return "PUT"; }
        }

        public override string RestPath {
          get { return "users.confirmhighroller"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// POST to users.confirmpurchase: a PurchaseConfirmation body from GetBody plus four required
      /// query values, typed to return OnPurchaseCompleteResponse.
      /// </summary>
      public class ConfirmpurchaseRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.OnPurchaseCompleteResponse> {
        /// <summary>
        /// Stores the four query values, then the body; none is validated here.
        /// </summary>
        public ConfirmpurchaseRequest(Google.Apis.Services.IClientService service, QuateTro.Apis.Midavik.v1.Data.PurchaseConfirmation body, string gUID, string pKG, string discountCode, string platform) : base(service) {
          GUID = gUID;
          PKG = pKG;
          DiscountCode = discountCode;
          Platform = platform;
          Body = body;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("PKG", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string PKG { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("DiscountCode", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string DiscountCode { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Platform", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Platform { get; private set; }

        /// <summary>
        /// Private holder for the purchase payload; the request keeps the caller's instance.
        /// </summary>
        private QuateTro.Apis.Midavik.v1.Data.PurchaseConfirmation Body { get; set; }

        /// <summary>
        /// Supplies the payload to the base request; a null body yields null.
        /// </summary>
        protected override object GetBody() {
          return Body;
        }

        public override string MethodName {
          get { return "confirmpurchase"; }
        }

        public override string HttpMethod {
          get { return "POST"; }
        }

        public override string RestPath {
          get { return "users.confirmpurchase"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "PKG", new Google.Apis.Discovery.Parameter {
                Name = "PKG",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          // DiscountCode is registered as required, like the other three query values.
          RequestParameters.Add(
              "DiscountCode", new Google.Apis.Discovery.Parameter {
                Name = "DiscountCode",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Platform", new Google.Apis.Discovery.Parameter {
                Name = "Platform",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// PUT to users.confirmvip with only GUID, typed to return VIPCheckResponse.
      /// </summary>
      public class ConfirmvipRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.VIPCheckResponse> {
        public ConfirmvipRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "confirmvip"; }
        }

        public override string HttpMethod {
          get { return "PUT"; }
        }

        public override string RestPath {
          get { return "users.confirmvip"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// PUT to users.forcecreditwheel with GUID, ResetTime and WheelCount, typed to return a plain
      /// string.
      /// </summary>
      public class ForcecreditwheelRequest : MidavikBaseServiceRequest<System.String> {
        public ForcecreditwheelRequest(Google.Apis.Services.IClientService service, string gUID, bool resetTime, int wheelCount) : base(service) {
          GUID = gUID;
          ResetTime = resetTime;
          WheelCount = wheelCount;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        /// <summary>
        /// Non-nullable bool, so false is sent as an explicit value.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("ResetTime", Google.Apis.Util.RequestParameterType.Query)]
        public virtual bool ResetTime { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("WheelCount", Google.Apis.Util.RequestParameterType.Query)]
        public virtual int WheelCount { get; private set; }

        public override string MethodName {
          get { return "forcecreditwheel"; }
        }

        public override string HttpMethod {
          get { return "PUT"; }
        }

        public override string RestPath {
          get { return "users.forcecreditwheel"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "ResetTime", new Google.Apis.Discovery.Parameter {
                Name = "ResetTime",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "WheelCount", new Google.Apis.Discovery.Parameter {
                Name = "WheelCount",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// PUT to users.forcegameunlock with GUID, Game, Town and UnLock, typed to return a plain
      /// string.
      /// </summary>
      public class ForcegameunlockRequest : MidavikBaseServiceRequest<System.String> {
        public ForcegameunlockRequest(Google.Apis.Services.IClientService service, string gUID, string game, string town, bool unLock) : base(service) {
          GUID = gUID;
          Game = game;
          Town = town;
          UnLock = unLock;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Game", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Game { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        /// <summary>
        /// Key is "UnLock" with an inner capital, matching the property name.
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("UnLock", Google.Apis.Util.RequestParameterType.Query)]
        public virtual bool UnLock { get; private set; }

        public override string MethodName {
          get { return "forcegameunlock"; }
        }

        public override string HttpMethod {
          get { return "PUT"; }
        }

        public override string RestPath {
          get { return "users.forcegameunlock"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Game", new Google.Apis.Discovery.Parameter {
                Name = "Game",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Town", new Google.Apis.Discovery.Parameter {
                Name = "Town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "UnLock", new Google.Apis.Discovery.Parameter {
                Name = "UnLock",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.GetLevelUpBonus with Guid only, typed to return LevelVoucherClaimResponse.
      /// </summary>
      public class GetLevelUpBonusRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.LevelVoucherClaimResponse> {
        public GetLevelUpBonusRequest(Google.Apis.Services.IClientService service, string guid) : base(service) {
          Guid = guid;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        public override string MethodName {
          get { return "getLevelUpBonus"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          // Pascal-case RestPath, while most users paths are all lower case.
          get { return "users.GetLevelUpBonus"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.GetMessages with Guid only, typed to return MessageCheckResponse.
      /// </summary>
      public class GetMessagesRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.MessageCheckResponse> {
        public GetMessagesRequest(Google.Apis.Services.IClientService service, string guid) : base(service) {
          Guid = guid;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        public override string MethodName {
          get { return "getMessages"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.GetMessages"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getcredit with GUID only, typed to return UserCredit.
      /// </summary>
      public class GetcreditRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UserCredit> {
        public GetcreditRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getcredit"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getcredit"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getdefaultstake with GUID only, typed to return DefaultStakeResponse.
      /// </summary>
      public class GetdefaultstakeRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.DefaultStakeResponse> {
        public GetdefaultstakeRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getdefaultstake"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getdefaultstake"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getfreecredittimers with GUID only, typed to return UserFreeCreditTimers.
      /// </summary>
      public class GetfreecredittimersRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UserFreeCreditTimers> {
        public GetfreecredittimersRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getfreecredittimers"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getfreecredittimers"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getfreecreditwheels with GUID only, typed to return
      /// FreeCreditWheelValuesResponse.
      /// </summary>
      public class GetfreecreditwheelsRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.FreeCreditWheelValuesResponse> {
        public GetfreecreditwheelsRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getfreecreditwheels"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getfreecreditwheels"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.gethighrollerthreshold with GUID only, typed to return
      /// HighRollerThresholdResponse.
      /// </summary>
      public class GethighrollerthresholdRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.HighRollerThresholdResponse> {
        public GethighrollerthresholdRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "gethighrollerthreshold"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.gethighrollerthreshold"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getplayerprogress with GUID only, typed to return LevelProgressResponse.
      /// </summary>
      public class GetplayerprogressRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.LevelProgressResponse> {
        public GetplayerprogressRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getplayerprogress"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getplayerprogress"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.gettowndata keyed only by Town, typed to return GetTownDataResponse.
      /// </summary>
      public class GettowndataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.GetTownDataResponse> {
        public GettowndataRequest(Google.Apis.Services.IClientService service, string town) : base(service) {
          Town = town;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        public override string MethodName {
          get { return "gettowndata"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.gettowndata"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Town", new Google.Apis.Discovery.Parameter {
                Name = "Town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.gettownprogressiondata with GUID and Town, typed to return
      /// UserTownProgression.
      /// </summary>
      public class GettownprogressiondataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UserTownProgression> {
        public GettownprogressiondataRequest(Google.Apis.Services.IClientService service, string gUID, string town) : base(service) {
          GUID = gUID;
          Town = town;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        public override string MethodName {
          get { return "gettownprogressiondata"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.gettownprogressiondata"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Town", new Google.Apis.Discovery.Parameter {
                Name = "Town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getuserdata with GUID only, typed to return UserData.
      /// </summary>
      public class GetuserdataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UserData> {
        public GetuserdataRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getuserdata"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getuserdata"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getuserprogressiondata with GUID only, typed to return UserProgressionData.
      /// </summary>
      public class GetuserprogressiondataRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UserProgressionData> {
        public GetuserprogressiondataRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getuserprogressiondata"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getuserprogressiondata"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.getvipthreshold with GUID only, typed to return VIPThresholdResponse.
      /// </summary>
      public class GetvipthresholdRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.VIPThresholdResponse> {
        public GetvipthresholdRequest(Google.Apis.Services.IClientService service, string gUID) : base(service) {
          GUID = gUID;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        public override string MethodName {
          get { return "getvipthreshold"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.getvipthreshold"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.makeactivetown with GUID and Town, typed to return ChangeTownResponse.
      /// </summary>
      public class MakeactivetownRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.ChangeTownResponse> {
        public MakeactivetownRequest(Google.Apis.Services.IClientService service, string gUID, string town) : base(service) {
          GUID = gUID;
          Town = town;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        public override string MethodName {
          get { return "makeactivetown"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.makeactivetown"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Town", new Google.Apis.Discovery.Parameter {
                Name = "Town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.RedeemMessageBonus with Guid and a lower-case "code" key, typed to return
      /// BonusVoucherClaimResponse.
      /// </summary>
      public class RedeemMessageBonusRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.BonusVoucherClaimResponse> {
        public RedeemMessageBonusRequest(Google.Apis.Services.IClientService service, string guid, string code) : base(service) {
          Guid = guid;
          Code = code;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("Guid", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Guid { get; private set; }

        /// <summary>
        /// Lower-case "code" key next to the capitalised "Guid".
        /// </summary>
        [Google.Apis.Util.RequestParameterAttribute("code", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Code { get; private set; }

        public override string MethodName {
          get { return "redeemMessageBonus"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          // Pascal-case RestPath like GetLevelUpBonus and GetMessages.
          get { return "users.RedeemMessageBonus"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "Guid", new Google.Apis.Discovery.Parameter {
                Name = "Guid",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "code", new Google.Apis.Discovery.Parameter {
                Name = "code",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.requestgameunlock with GUID, Game and Town, typed to return
      /// UnlockGameResponse.
      /// </summary>
      public class RequestgameunlockRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.UnlockGameResponse> {
        public RequestgameunlockRequest(Google.Apis.Services.IClientService service, string gUID, string game, string town) : base(service) {
          GUID = gUID;
          Game = game;
          Town = town;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Game", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Game { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        public override string MethodName {
          get { return "requestgameunlock"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.requestgameunlock"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Game", new Google.Apis.Discovery.Parameter {
                Name = "Game",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Town", new Google.Apis.Discovery.Parameter {
                Name = "Town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
      /// <summary>
      /// GET to users.requesttowntravel with GUID and Town, typed to return ChangeTownResponse like
      /// MakeactivetownRequest.
      /// </summary>
      public class RequesttowntravelRequest : MidavikBaseServiceRequest<QuateTro.Apis.Midavik.v1.Data.ChangeTownResponse> {
        public RequesttowntravelRequest(Google.Apis.Services.IClientService service, string gUID, string town) : base(service) {
          GUID = gUID;
          Town = town;
          InitParameters();
        }

        [Google.Apis.Util.RequestParameterAttribute("GUID", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string GUID { get; private set; }

        [Google.Apis.Util.RequestParameterAttribute("Town", Google.Apis.Util.RequestParameterType.Query)]
        public virtual string Town { get; private set; }

        public override string MethodName {
          get { return "requesttowntravel"; }
        }

        public override string HttpMethod {
          get { return "GET"; }
        }

        public override string RestPath {
          get { return "users.requesttowntravel"; }
        }

        protected override void InitParameters() {
          base.InitParameters();
          RequestParameters.Add(
              "GUID", new Google.Apis.Discovery.Parameter {
                Name = "GUID",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
          RequestParameters.Add(
              "Town", new Google.Apis.Discovery.Parameter {
                Name = "Town",
                IsRequired = true,
                ParameterType = "query",
                DefaultValue = null,
                Pattern = null,
              });
        }
      }
    }
  }
}
