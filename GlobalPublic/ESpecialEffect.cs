/*
 * A plain serializable holder of one Text string, with no change notification.
 */
using System;

namespace GlobalPublic
{
    [Serializable]
    public class ESpecialEffect
    {
        public string Text { get; set; }
    }
}
