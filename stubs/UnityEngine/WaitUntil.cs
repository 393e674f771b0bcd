// Stand-in for the engine's wait until a condition holds, tested once a frame.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
