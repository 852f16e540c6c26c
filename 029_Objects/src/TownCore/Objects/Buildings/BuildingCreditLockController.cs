/*
 * Tracks whether one high-roller slot is unlocked and announces it through OnBuildingLockChanged.
 * The constructor registers as a credit listener on the server's user object and immediately
 * requests the current credit with OnDataUpdated as the callback. Every credit update is handed to
 * the high-roller service before the slot's state is read, and Dispose deregisters the listener.
 */
using System;
using Core.Data.Server.User;
using Core.Interfaces.HighRoller;
using Core.Interfaces.Server.User;
using Kraken.Core.Assets.PackageData;
using Kraken.Core.GameLogic;

namespace TownCore.Objects.Buildings
{
    [ObjectTag("BuildingCreditLockController")]
    public sealed class BuildingCreditLockController : CustomObject, IServerUserCreditListener
    {
        public Action<bool> OnBuildingLockChanged { get; set; }

        /// <summary>
        /// Asked from the high-roller service on every read, so it follows the service's current
        /// data rather than a cached value.
        /// </summary>
        public long CreditRequired => _HighRollerService.GetCreditRequiredToUnlockSlot(_SlotID);

        private readonly IServerUser _UserServer;
        private readonly IHighRollerService _HighRollerService;
        private readonly string _SlotID;

        public BuildingCreditLockController(ParsedPackage package) : base(package, true)
        {
            _HighRollerService = Core.GlobalCore.Mediator.GetService<IHighRollerService>();

            _SlotID = GetValue<string>("SlotId");
            _UserServer = Core.GlobalCore.Mediator.GetService<Core.Interfaces.Server.IServer>().User;
            _UserServer.RegisterListener(this);
            _UserServer.GetUserCredit(OnDataUpdated, true);
        }

        public void OnDataUpdated(UserCreditData credit)
        {
            // The server's Notifier tells its latest listener first, so the service may not have this credit yet
            (_HighRollerService as IServerUserCreditListener)?.OnDataUpdated(credit);
            // Runs after the forwarding step so the unlock check sees this credit; subscribers
            // receive true when the slot is unlocked.
            SetBuildingLockStatus();
        }

        public void SetBuildingLockStatus()
        {
            var unlocked = _HighRollerService.IsHighRollerSlotUnlocked(_SlotID);
            OnBuildingLockChanged?.Invoke(unlocked);
        }

        public override void Dispose()
        {
            base.Dispose();
            _UserServer.DeregisterListener(this);

            // Dropping the callback releases the subscribers this controller still refers to.
            OnBuildingLockChanged = null;
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
