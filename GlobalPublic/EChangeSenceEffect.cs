/*
 * Carries only a Text string, and setting it raises no change event.
 */
using System;

namespace GlobalPublic
{
    [Serializable]
    public class EChangeSenceEffect
    {
        public string Text { get; set; }
    }
}
