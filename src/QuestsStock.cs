/*
 * Holds the designed quests and finds a top-level one by id, ignoring case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Questing
{
    /// <summary>
    /// The quest database asset.
    /// </summary>
    public class QuestsStock : ScriptableObject
    {
        public List<TaskStockBaseEntry> Quests = new List<TaskStockBaseEntry>();

        public TaskStockBaseEntry GetQuestByID(string id)
        {
            // Searches top-level entries only; the first match wins, and null comes back if none
            // matches.
            return Quests.Find(q => string.Equals(q.Id, id, StringComparison.OrdinalIgnoreCase));
        }
    }
}
