// Stand-in for the Unity engine's Animator: the integer parameters set on it and the state each
// layer plays. The controller asset is reduced to a list of states with their layer, tag, and,
// for a state that ends by itself, its length and the state it goes on to. Nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public int tagHash;

        public bool IsName(string name)
        {
            return shortNameHash == Animator.StringToHash(name);
        }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        public class State
        {
            public string name;
            public int layer;
            public string tag;
            public float length;
            public string next;
        }

        public List<State> states = new List<State>();

        private readonly Dictionary<int, string> playing = new Dictionary<int, string>();
        private readonly Dictionary<int, float> startTimes = new Dictionary<int, float>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public int layerCount
        {
            get { return states.Count == 0 ? 1 : states.Max(s => s.layer) + 1; }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name ?? "")
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, 0, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            playing[layer] = stateName;
            startTimes[layer] = Time.time - normalizedTime * Length(stateName, layer);
        }

        /// <summary>States are timed from Time.time, so evaluating them now changes nothing.</summary>
        public void Update(float deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string name;
            if (!playing.TryGetValue(layerIndex, out name))
                return new AnimatorStateInfo();
            var state = Find(name, layerIndex);
            // A state with a length and a next state moves on once its time is up.
            while (state != null && state.length > 0f && !string.IsNullOrEmpty(state.next) && Time.time - startTimes[layerIndex] >= state.length)
            {
                startTimes[layerIndex] += state.length;
                playing[layerIndex] = name = state.next;
                state = Find(name, layerIndex);
            }
            return new AnimatorStateInfo
            {
                shortNameHash = StringToHash(name),
                tagHash = StringToHash(state != null ? state.tag : ""),
            };
        }

        /// <summary>No transition here reads a trigger.</summary>
        public void SetTrigger(string name)
        {
        }

        public void SetInteger(string name, int value)
        {
            integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return integers.TryGetValue(name, out value) ? value : 0;
        }

        private State Find(string name, int layer)
        {
            return states.FirstOrDefault(s => s.name == name && s.layer == layer);
        }

        private float Length(string name, int layer)
        {
            var state = Find(name, layer);
            return state != null ? state.length : 0f;
        }
    }
}
