using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using AFramework;

namespace DunkMaster
{
    /// <summary>
    /// Reads the offline config CSV files that can replace config values without a new build. The
    /// first row names record fields; each further row is the next record in config order and
    /// sets the fields whose cells are not empty. Rows past the last record add new records.
    /// Columns naming no field are ignored.
    /// </summary>
    internal static class OfflineConfig
    {
        public static void Apply<T>(string path, List<T> records) where T : new()
        {
            if (!File.Exists(path))
            {
                return;
            }

            string[] lines = File.ReadAllLines(path);
            if (lines.Length == 0)
            {
                return;
            }

            string[] header = lines[0].Split(',');
            FieldInfo[] fields = new FieldInfo[header.Length];
            for (int i = 0; i < header.Length; ++i)
            {
                fields[i] = typeof(T).GetField(header[i].Trim(), BindingFlags.Public | BindingFlags.Instance);
            }

            int index = 0;
            for (int row = 1; row < lines.Length; ++row)
            {
                if (string.IsNullOrWhiteSpace(lines[row]))
                {
                    continue;
                }

                if (index >= records.Count)
                {
                    records.Add(new T());
                }

                string[] cells = lines[row].Split(',');
                for (int i = 0; i < cells.Length && i < fields.Length; ++i)
                {
                    string cell = cells[i].Trim();
                    if (fields[i] != null && cell.Length > 0)
                    {
                        fields[i].SetValue(records[index], Parse(fields[i].FieldType, cell));
                    }
                }
                ++index;
            }
        }

        private static object Parse(Type type, string text)
        {
            if (type == typeof(BigInteger))
            {
                return new BigInteger(text);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
