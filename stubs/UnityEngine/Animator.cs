// Stand-in for the engine's animator: it keeps the state it was told to play, its bools and the
// triggers set, by name or by hash, and when the state was last started.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        float startedAt;

        public string currentState { get; private set; }

        /// <summary>Seconds of game time since the current state was (re)started.</summary>
        public float stateTime => Time.time - startedAt;

        public readonly List<string> triggers = new List<string>();

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char ch in name) hash = unchecked(hash * 31 + ch);
            names[hash] = name;
            return hash;
        }

        public void Play(string stateName)
        {
            currentState = stateName;
            startedAt = Time.time;
        }

        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetTrigger(string name) => triggers.Add(name);

        public void SetTrigger(int id) => triggers.Add(names.TryGetValue(id, out string n) ? n : id.ToString());
    }
}
