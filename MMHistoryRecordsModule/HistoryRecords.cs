using System;
using System.Collections.Generic;
using CustomEntity;
using ModuleInterface;

namespace MMHistoryRecordsModule
{
    /// <summary>
    /// 历史操作记录：the undo steps the modules push, the newest undone first.
    /// </summary>
    public class HistoryRecords : IHistoryRecordsPlugin
    {
        private static readonly HistoryRecords instance = new HistoryRecords();
        public static HistoryRecords Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Oldest first; the newest step is the last.
        /// </summary>
        private readonly List<Operate> records = new List<Operate>();

        public void PushHisRecord(string operateName, Action operaAction)
        {
            lock (records)
            {
                records.Add(new Operate { OperateAction = operaAction });
            }
        }

        /// <summary>
        /// Takes the newest step off the history; null when there is none.
        /// </summary>
        public Operate PopHisRecord()
        {
            lock (records)
            {
                if (records.Count == 0)
                {
                    return null;
                }
                var operate = records[records.Count - 1];
                records.RemoveAt(records.Count - 1);
                return operate;
            }
        }

        /// <summary>
        /// Undoes the newest step.
        /// </summary>
        public void DoHisRecord()
        {
            var operate = PopHisRecord();
            if (operate != null)
            {
                operate.OperateAction();
            }
        }

        /// <summary>
        /// The step at an index, oldest first, left in the history; null out of range.
        /// </summary>
        public Operate GetHisRecord(int index)
        {
            lock (records)
            {
                return index >= 0 && index < records.Count ? records[index] : null;
            }
        }

        public void DoHisRecord(int index)
        {
            var operate = GetHisRecord(index);
            if (operate != null)
            {
                operate.OperateAction();
            }
        }
    }
}
