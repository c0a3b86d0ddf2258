/*
 * Material panel contract that raises an event with the selected material.
 */
using System;

namespace ModuleInterface
{
    /// <summary>
    /// 元件界面，当选择一个信息改变时调用事件
    /// </summary>
    public interface IMaterialPlugin
    {
        event Action<GlobalPublic.EMaterial> MaterialSelected;
    }
}
