// Plain stand-in for the Unity engine: an animator that records its state and fires its clips' events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        record ClipEvent(string state, float at, string method, Object target, bool on);

        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        List<ClipEvent> events = new List<ClipEvent>();
        public float speed = 1;
        /// <summary>The state playing now and its time in seconds.</summary>
        public string state { get; private set; }
        public float time { get; private set; }

        public void Play(string stateName) { state = stateName; time = 0; }
        public void SetTrigger(string name) => Play(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>For the host: at seconds into a state, calls a method by name on this animator's object.</summary>
        public Animator On(string stateName, float seconds, string method) { events.Add(new ClipEvent(stateName, seconds, method, null, false)); return this; }
        /// <summary>For the host: at seconds into a state, switches an object or a behaviour (a collider) on or off.</summary>
        public Animator On(string stateName, float seconds, Object target, bool on) { events.Add(new ClipEvent(stateName, seconds, null, target, on)); return this; }

        internal void Advance(float dt)
        {
            float from = time;
            time += dt * speed;
            var playing = state;
            foreach (var e in events.Where(e => e.state == playing && e.at >= from && e.at < time).ToList())
            {
                if (e.method != null) Engine.Send(gameObject, e.method);
                else if (e.target is GameObject g) g.SetActive(e.on);
                else if (e.target is Behaviour b) b.enabled = e.on;
                if (state != playing) break;
            }
        }

        internal override void Cloned(Dictionary<Object, Object> map)
        {
            bools = new Dictionary<string, bool>(bools);
            floats = new Dictionary<string, float>(floats);
            events = events.Select(e => e.target is not null && map.TryGetValue(e.target, out var t) ? e with { target = t } : e).ToList();
        }
    }
}
