using System;
using System.Collections.Generic;

namespace BrasaNor
{
    public static class ConvertUtils
    {
        /// <summary>
        /// Integers of a separated list; empty entries are skipped, so "3|4|" gives 3, 4.
        /// </summary>
        public static List<int> GetIntListByString(string text, char separator)
        {
            var list = new List<int>();
            foreach (var item in text.Split(separator, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(int.Parse(item));
            }
            return list;
        }
    }
}
