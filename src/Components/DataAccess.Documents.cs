using System;
using System.Collections.Generic;
using System.Data;

namespace EvriRen.Modules.LanraVexNews
{
    public static partial class DataAccess
    {
        // the ids of one ordered list (an article's documents or links), from a query that selects the id first
        internal static List<int> SelectOrderedIds(string sql, params object[] args)
        {
            var ids = new List<int>();
            foreach (DataRow row in ExecuteDataSet(sql, args).Tables[0].Rows)
                ids.Add(Convert.ToInt32(row[0]));
            return ids;
        }

        // writes positions 1..n in the order of ids; updateSql takes @p0 = position, @p1 = id, then the list owner's keys
        internal static void WritePositions(string updateSql, List<int> ids, params object[] ownerKeys)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                var args = new List<object> { i + 1, ids[i] };
                args.AddRange(ownerKeys);
                ExecuteNonQuery(updateSql, args.ToArray());
            }
        }

        // swaps id with its neighbour: up (towards the first) or down; false when it has none there
        internal static bool ExchangeWithNeighbour(List<int> ids, int id, bool up)
        {
            int index = ids.IndexOf(id);
            int other = up ? index - 1 : index + 1;
            if (index < 0 || other < 0 || other >= ids.Count)
                return false;
            ids[index] = ids[other];
            ids[other] = id;
            return true;
        }

        // moves id to the 1-based position (clamped to the list)
        internal static bool MoveToPosition(List<int> ids, int id, int position)
        {
            if (!ids.Remove(id))
                return false;
            ids.Insert(Math.Max(0, Math.Min(position - 1, ids.Count)), id);
            return true;
        }

        internal static int ToInt(object value)
        {
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        internal static bool ToBool(object value)
        {
            return value != null && value != DBNull.Value && Convert.ToInt64(value) != 0;
        }
    }
}
