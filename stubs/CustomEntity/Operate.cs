// Stand-in for the outside CustomEntity library: one recorded operation that can be undone.
using System;

namespace CustomEntity
{
    public class Operate
    {
        public Action OperateAction { get; set; }
    }
}
