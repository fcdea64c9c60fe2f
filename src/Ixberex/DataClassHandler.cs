/*
 * Keeps one lazily loaded instance of T for each type. The first read of data or isNew calls Load,
 * which parses the JSON file if there is one and falls back to a new T when the file is missing or
 * unreadable. Load then attaches a DataDirtyRecorder, so later SetDataDirty calls write the whole
 * object back to the same path. An engine reset clears the cached instance, so the next read loads
 * from disk again.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The saved data of type T: loaded from persistentDataPath/T.json at first use (or new when there is no
    /// file) and saved there when marked dirty.
    /// </summary>
    public static class DataClassHandler<T> where T : DataDirtyHandler, new()
    {
        private static T s_Data;
        private static bool s_IsNew;

        static DataClassHandler()
        {
            EngineHost.Resetting += () => s_Data = null;
        }

        public static T data
        {
            get
            {
                if (s_Data == null)
                {
                    Load();
                }
                return s_Data;
            }
        }

        public static bool isNew
        {
            get
            {
                if (s_Data == null)
                {
                    Load();
                }
                return s_IsNew;
            }
        }

        private static void Load()
        {
            string name = typeof(T).Name;
            string path = DataDirtyRecorder.PathOf(name);
            T loaded = null;
            if (File.Exists(path))
            {
                try
                {
                    loaded = JsonMapper.ToObject<T>(File.ReadAllText(path));
                }
                catch (Exception e)
                {
                    Log.e("load " + path + " failed: " + e.Message);
                }
            }
            // isNew is true when no file exists and also when reading or parsing failed, so a
            // corrupt file counts as new data.
            s_IsNew = loaded == null;
            if (loaded == null)
            {
                loaded = new T();
            }
            s_Data = loaded;
            // The recorder's name matches the one used to build the read path, so saves overwrite
            // the file just loaded.
            s_Data.SetDirtyRecorder(new DataDirtyRecorder(name, s_Data));
        }
    }
}
