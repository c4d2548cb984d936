// Stand-in for the Unity engine: not Unity. An animator that runs a state machine the host describes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Empty here, unlike Unity, where it reports the state's hash, length and normalized time.
    /// </summary>
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        class Transition
        {
            public string from, to, trigger;
            public (string name, bool value)[] conditions;
        }

        readonly Dictionary<string, StateMachineBehaviour> states = new Dictionary<string, StateMachineBehaviour>();
        readonly List<Transition> transitions = new List<Transition>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string current;

        // Host: the first state added is the one entered first.
        public void AddState(string name, StateMachineBehaviour behaviour)
        {
            states.Add(name, behaviour);
        }

        public void AddTransition(string from, string to, string trigger, params (string name, bool value)[] conditions)
        {
            transitions.Add(new Transition { from = from, to = to, trigger = trigger, conditions = conditions });
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        internal void Tick()
        {
            if (current == null)
            {
                current = states.Keys.First();
                states[current].OnStateEnter(this, new AnimatorStateInfo(), 0);
                return;
            }
            Transition fired = transitions.FirstOrDefault(t => t.from == current && triggers.Contains(t.trigger)
                && t.conditions.All(c => bools.GetValueOrDefault(c.name) == c.value));
            if (fired != null)
            {
                triggers.Remove(fired.trigger);
                states[current].OnStateExit(this, new AnimatorStateInfo(), 0);
                current = fired.to;
                states[current].OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }
}
