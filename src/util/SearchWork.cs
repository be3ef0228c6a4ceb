using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.util
{
    /// <summary>
    /// One search of the "move to work" box: the table, field and upper-cased text it was made
    /// with, its matches in jump order, and the match the next jump goes to.
    /// </summary>
    public class SearchWork
    {
        public SearchWork() : this(null, null, null) { }

        public SearchWork(string tableName, string workCode, string text)
        {
            TableName = tableName;
            WorkCode = workCode;
            Text = text;
        }

        public string TableName { get; }
        public string WorkCode { get; }
        public string Text { get; }
        public List<Activity> Activities { get; set; } = new List<Activity>();
        public int Index { get; private set; }

        /// <summary>The match at the index, or null when there is none.</summary>
        public Activity Current => Index < Activities.Count ? Activities[Index] : null;

        public bool IsEqual(string tableName, string workCode, string text)
            => TableName == tableName && WorkCode == workCode && Text == text;

        /// <summary>Steps to the next match, back to the first after the last.</summary>
        public void AddIndex() => Index = Activities.Count == 0 ? 0 : (Index + 1) % Activities.Count;
    }
}
