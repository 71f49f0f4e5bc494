/*
 * Loads config tables from JSON files into memory and looks rows up by id. Load reads one file per
 * row type in mRowTypes into a dictionary keyed by Key(Id, SubId). GetTableItem rebuilds the same
 * key and casts the row back to its type. Load must run before any lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// 配置表的一行：Id 是行号；按两列定位的表再用 SubId，一列的表 SubId 为 -1
    /// </summary>
    public class TableItem
    {
        public int Id;
        public int SubId = -1;
    }

    /// <summary>
    /// 配置表：每种行一个 json 文件，persistentDataPath/res/table/&lt;行类名&gt;.json，内容是行的数组。
    /// Load 一次读入全部表，GetTableItem 按 Id（和 SubId）取一行，没有这行给 null。
    /// </summary>
    public class TableManager
    {
        static readonly TableManager mInstance = new TableManager();

        public static TableManager Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Only the types listed here are loaded; GetTableItem for any other TableItem type throws
        /// KeyNotFoundException from the outer dictionary.
        /// </summary>
        static readonly Type[] mRowTypes =
        {
            typeof(PotFeedback), typeof(Broadcast1), typeof(Broadcast2), typeof(Item), typeof(Cue), typeof(Bonus),
            typeof(Room), typeof(GuideTarget), typeof(ChatText), typeof(ChatExpression),
        };

        /// <summary>
        /// IncludeFields is needed because rows declare public fields, which System.Text.Json skips
        /// by default.
        /// </summary>
        static readonly JsonSerializerOptions mJsonOptions = new JsonSerializerOptions { IncludeFields = true };

        readonly Dictionary<Type, Dictionary<long, TableItem>> mTables = new Dictionary<Type, Dictionary<long, TableItem>>();

        /// <summary>读入 res/table 下的全部配置表，替换已读的</summary>
        public void Load()
        {
            // A missing or malformed file throws out of the loop, leaving only the tables read
            // before it.
            mTables.Clear();
            foreach (Type type in mRowTypes)
            {
                string path = Application.persistentDataPath + "/res/table/" + type.Name + ".json";
                IList rows = (IList)JsonSerializer.Deserialize(File.ReadAllText(path), typeof(List<>).MakeGenericType(type), mJsonOptions);
                Dictionary<long, TableItem> table = new Dictionary<long, TableItem>();
                foreach (TableItem row in rows)
                {
                    // Rows that share Id and SubId overwrite one another, so the last one in the
                    // file wins.
                    table[Key((uint)row.Id, row.SubId)] = row;
                }
                mTables[type] = table;
            }
        }

        /// <summary>取 T 表里 Id 为 id、SubId 为 subId 的行（一列的表不给 subId）；没有给 null</summary>
        public T GetTableItem<T>(uint id, int subId = -1) where T : TableItem
        {
            TableItem row;
            // A missing row leaves row null, and the cast then returns null.
            mTables[typeof(T)].TryGetValue(Key(id, subId), out row);
            return (T)row;
        }

        static long Key(uint id, int subId)
        {
            // Id fills the high 32 bits and SubId's bits the low 32. For id 5, SubId -1 becomes
            // 0xFFFFFFFF, giving 0x5FFFFFFFF, while SubId 2 gives 0x500000002.
            return ((long)id << 32) | (uint)subId;
        }
    }
}
