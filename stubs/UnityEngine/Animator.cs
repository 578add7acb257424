// Stand-in for UnityEngine.Animator (Unity engine): parameters, and the clip events an animator controller would hold.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// No curves are played. What the game depends on is kept: parameters, and the events of the
    /// clips that a parameter starts (the message, after how long, with what argument). A trigger or
    /// a bool turned on starts its clips once; a float above zero repeats its clips while it stays so.
    /// </summary>
    public class Animator : Behaviour
    {
        private class ClipEvent
        {
            public int parameter;
            public string message;
            public float delay;
            public object argument;
        }

        private class Pending
        {
            public Animator animator;
            public ClipEvent clip;
            public double due;
        }

        private static List<Pending> pending = new List<Pending>();
        private Dictionary<int, float> floats = new Dictionary<int, float>();
        private Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private List<ClipEvent> clips = new List<ClipEvent>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        /// <summary>Host: the clip that parameter starts sends message (with argument) to the object's scripts after delay seconds.</summary>
        public void AddClipEvent(string parameter, string message, float delay, object argument = null)
        {
            clips.Add(new ClipEvent { parameter = StringToHash(parameter), message = message, delay = delay, argument = argument });
        }

        public void SetFloat(int id, float value)
        {
            bool wasOn = GetFloat(id) > 0;
            floats[id] = value;
            if (!wasOn && value > 0)
                Play(id);
        }

        public float GetFloat(int id)
        {
            return floats.TryGetValue(id, out float value) ? value : 0;
        }

        public void SetBool(int id, bool value)
        {
            bool was = GetBool(id);
            bools[id] = value;
            if (!was && value)
                Play(id);
        }

        public bool GetBool(int id)
        {
            return bools.TryGetValue(id, out bool value) && value;
        }

        public void SetTrigger(int id)
        {
            Play(id);
        }

        private void Play(int id)
        {
            if (!isActiveAndEnabled)
                return;
            foreach (ClipEvent clip in clips.Where(c => c.parameter == id))
                pending.Add(new Pending { animator = this, clip = clip, due = Time.timeAsDouble + clip.delay });
        }

        internal static void FireEvents()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (p.due > Time.timeAsDouble + 1e-6)
                    continue;
                pending.Remove(p);
                if (!p.animator || !p.animator.isActiveAndEnabled)
                    continue;
                Runtime.SendToObject(p.animator.gameObject, p.clip.message, p.clip.argument);
                if (p.animator.floats.ContainsKey(p.clip.parameter) && p.animator.GetFloat(p.clip.parameter) > 0)
                    pending.Add(new Pending { animator = p.animator, clip = p.clip, due = Time.timeAsDouble + p.clip.delay });
            }
        }

        internal static void ResetState()
        {
            pending = new List<Pending>();
        }
    }
}
