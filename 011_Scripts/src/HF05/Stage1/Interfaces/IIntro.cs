/*
 * Starts an intro, given an action to run on completion.
 */
using System;

namespace HF05.Stage1.Interfaces
{
    interface IIntro
    {
        void Start(Action onComplete);
    }
}
