/*
 * Serializable holder for one settable long, the current stake value.
 */
using System;

namespace Core.Data.Web.ActionEvents
{
    [Serializable]
    public class BetData
    {
        public long CurrentStake { get; set; }
    }
}
