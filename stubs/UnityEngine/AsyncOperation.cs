// Stand-in for the engine's asynchronous operation (a scene load or a web request); a coroutine
// that yields it resumes once it is done.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneTest = () => true;

        public bool isDone => doneTest();

        public float progress => isDone ? 1f : 0f;
    }
}
