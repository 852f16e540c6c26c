/*
 * Serializable holder for one settable flag marking autoplay as active.
 */
using System;

namespace Core.Data.Web.ActionEvents {
    [Serializable]
    public class AutoplayData {
        public bool AutoplayActive { get; set; }
    }
}
