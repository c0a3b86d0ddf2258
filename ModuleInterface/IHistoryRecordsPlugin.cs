/*
 * Undo/redo history contract: a record is pushed as a name plus an Action, and records can be
 * popped, read by index or replayed.
 */
using System;
using CustomEntity;

namespace ModuleInterface
{
    /// <summary>
    /// 历史操作记录接口，Undo/Redo
    /// </summary>
    public interface IHistoryRecordsPlugin
    {
        void PushHisRecord(string operateName, Action operaAction);
        Operate PopHisRecord();
        void DoHisRecord();
        Operate GetHisRecord(int index);
        void DoHisRecord(int index);
    }
}
