/*
 * Serializable holder for one settable float giving loading progress.
 */
using System;

namespace Core.Data.Web.ActionEvents {
    [Serializable]
    public class LoadingData {
        public float LoadingProgress { get; set; }
    }
}
