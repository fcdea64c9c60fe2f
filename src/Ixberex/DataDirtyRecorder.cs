using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Saves a root data object as JSON to persistentDataPath/name.json each time it is set dirty.
    /// </summary>
    public class DataDirtyRecorder
    {
        private string m_Name;
        private object m_Root;

        public DataDirtyRecorder(string name, object root)
        {
            m_Name = name;
            m_Root = root;
        }

        public static string PathOf(string name)
        {
            return Path.Combine(Application.persistentDataPath, name + ".json");
        }

        public void SetDirty()
        {
            try
            {
                File.WriteAllText(PathOf(m_Name), JsonMapper.ToJson(m_Root));
            }
            catch (Exception e)
            {
                Log.e("save " + m_Name + " failed: " + e.Message);
            }
        }
    }
}
