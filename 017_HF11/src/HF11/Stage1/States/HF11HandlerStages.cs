namespace HF11.Stage1.States
{
    /// <summary>
    /// Names of the HF11 heist states that take their state name from here.
    /// </summary>
    public enum HF11HandlerStages
    {
        /// <summary>
        /// Renaming this member changes the name of the state that uses it.
        /// </summary>
        HSStage1TransitionOut
    }
}
