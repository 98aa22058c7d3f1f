/*
 * Holds one saved setting as file, category, key and text value, and converts it to and from a
 * single line of the form category;key;value. The file name is not written into the line; Decode
 * receives it separately from its caller. DictionaryKey gives a lowercased category\key string for
 * use as a dictionary key, and ValueFromDictionary reads a value back out of such a dictionary.
 */
using System;
using System.Collections.Generic;

namespace IxmeRio
{
    public class SaveData
    {
        public string Filename = "Save.sav";
        public string Category = "DefaultCat";
        public string DataKey = "DefaultKey";
        public string DataValue = "DefaultValue";

        public SaveData()
        {
        }

        public SaveData(string filename, string category, string dataKey, string dataValue)
        {
            Filename = filename;
            Category = category;
            DataKey = dataKey;
            DataValue = dataValue;
        }

        public SaveData(string filename, string category, string dataKey, float dataValue)
        {
            Filename = filename;
            Category = category;
            DataKey = dataKey;
            // Invariant culture keeps the decimal separator as '.', so the stored text does not
            // depend on the machine's locale.
            DataValue = dataValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public string DictionaryKey()
        {
            return DictionaryKeyFormat(Category, DataKey);
        }

        private static char Seperator = ';';
        public static string DictionaryKeyFormat(string category, string datakey)
        {
            // Lowercases both parts, so "Audio" and "audio" map to the same key, for example
            // "audio\volume".
            return category.ToLower() + "\\" + datakey.ToLower();
        }

        public override string ToString()
        {
            // Long values are cut to 47 characters plus "...", so the shown value is 50 characters
            // long.
            if (DataValue.Length > 50)
                return Filename + "\\" + Category + "\\" + DataKey + ": " + DataValue.Substring(0, 47) + "...";
            else
                return Filename + "\\" + Category + "\\" + DataKey + ": " + DataValue;
        }

        public string Encode()
        {
            return Encode(this);
        }

        public static string Encode(SaveData data)
        {
            return data.Category + Seperator + data.DataKey + Seperator + data.DataValue;
        }

        public static SaveData Decode(string line, string fromFile)
        {
            // A value that itself contains ';' splits into more than three parts, and such a line
            // decodes to null, as does any line with fewer than three parts.
            var splitData = line.Split(Seperator);

            if (splitData.Length == 3)
                return new SaveData(fromFile, splitData[0], splitData[1], splitData[2]);
            else
                return null;
        }

        public static string ValueFromDictionary(string Key, Dictionary<string, SaveData> Dict)
        {
            SaveData saveData;
            Dict.TryGetValue(Key, out saveData);
            // A missing key yields "0" rather than null, so it reads as zero when parsed as a
            // number.
            if (saveData != null)
                return saveData.DataValue;
            else
                return "0";
        }
    }
}
