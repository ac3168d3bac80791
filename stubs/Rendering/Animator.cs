// Stand-in for the engine's Animator: keeps its bool and trigger parameters (back to their defaults
// when its object is deactivated) and plays nothing, so no animation event fires. The host reads
// TrueBools and SetTriggers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] private List<string> m_TrueBools = new List<string>();
        [SerializeField] private List<string> m_SetTriggers = new List<string>();

        // The bool parameters that are true and the triggers that are set, in the order they were set.
        public IEnumerable<string> TrueBools
        {
            get { return m_TrueBools; }
        }

        public IEnumerable<string> SetTriggers
        {
            get { return m_SetTriggers; }
        }

        public void SetBool(string name, bool value)
        {
            m_TrueBools.Remove(name);
            if (value)
            {
                m_TrueBools.Add(name);
            }
        }

        // Nothing consumes a trigger, so it stays set until ResetTrigger.
        public void SetTrigger(string name)
        {
            if (!m_SetTriggers.Contains(name))
            {
                m_SetTriggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            m_SetTriggers.Remove(name);
        }

        internal void ResetParameters()
        {
            m_TrueBools.Clear();
            m_SetTriggers.Clear();
        }
    }
}
