using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AFramework
{
    /// <summary>
    /// Saves every registered ISaveData as its own file, "&lt;key&gt;.json" in
    /// Utility.GetSavePath(). Mandatory data is the game's progress; optional data can be left
    /// out of a save.
    /// </summary>
    public class SaveGameManager : Singleton<SaveGameManager>
    {
        private Dictionary<string, ISaveData> mMandatoryData = new Dictionary<string, ISaveData>();
        private Dictionary<string, ISaveData> mOptionalData = new Dictionary<string, ISaveData>();

        public void RegisterMandatoryData(string key, ISaveData data)
        {
            mMandatoryData[key] = data;
        }

        public void RegisterOptionalData(string key, ISaveData data)
        {
            mOptionalData[key] = data;
        }

        /// <summary>
        /// Hands every registered data its saved JSON, or an empty string when it has no file yet.
        /// </summary>
        public void Load()
        {
            LoadGroup(mMandatoryData);
            LoadGroup(mOptionalData);
        }

        /// <summary>
        /// Writes the mandatory data when saveMandatory is set and the optional data when
        /// saveOptional is set. Data that has nothing loaded yet (GetData is null) is skipped.
        /// </summary>
        public void Save(bool saveMandatory, bool saveOptional)
        {
            Directory.CreateDirectory(Utility.GetSavePath());
            if (saveMandatory)
            {
                SaveGroup(mMandatoryData);
            }
            if (saveOptional)
            {
                SaveGroup(mOptionalData);
            }
        }

        private void LoadGroup(Dictionary<string, ISaveData> group)
        {
            foreach (KeyValuePair<string, ISaveData> pair in group)
            {
                string path = GetFilePath(pair.Key);
                pair.Value.SetData(File.Exists(path) ? File.ReadAllText(path) : "");
            }
        }

        private void SaveGroup(Dictionary<string, ISaveData> group)
        {
            foreach (KeyValuePair<string, ISaveData> pair in group)
            {
                object data = pair.Value.GetData();
                if (data != null)
                {
                    File.WriteAllText(GetFilePath(pair.Key), JsonUtility.ToJson(data));
                }
            }
        }

        private static string GetFilePath(string key)
        {
            return Path.Combine(Utility.GetSavePath(), key + ".json");
        }
    }
}
