/*
 * Keeps one panel per id string, taken from the id's ToString, created from Resources/UI/id under
 * the scene's UIRoot (made if missing). GetOrCreate reuses a live cached panel; otherwise it
 * instantiates the prefab, names the object after the id and caches its AbstractPanel. ClosePanel
 * drops the cache entry, found by object name, before telling the panel to close, so the next open
 * instantiates the prefab again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Opens panels from their prefabs at Resources UI/id, one instance per id, under the UI root.
    /// </summary>
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        private Dictionary<string, AbstractPanel> m_Panels = new Dictionary<string, AbstractPanel>();

        /// <summary>
        /// Opens the panel (or opens it again when it is already there). Null when it has no prefab.
        /// </summary>
        public AbstractPanel OpenPanel<T>(T uiId, params object[] args)
        {
            // Any T works as an id, so two enums with a member of the same name share one panel.
            AbstractPanel panel = GetOrCreate(uiId.ToString());
            if (panel != null)
            {
                if (args == null)
                {
                    args = new object[0];
                }
                panel.OpenByMgr(args);
            }
            return panel;
        }

        /// <summary>
        /// OpenPanel, then onOpen gets the opened panel.
        /// </summary>
        public AbstractPanel OpenTopPanel<T>(T uiId, Action<AbstractPanel> onOpen, params object[] args)
        {
            AbstractPanel panel = OpenPanel(uiId, args);
            if (panel != null && onOpen != null)
            {
                onOpen(panel);
            }
            return panel;
        }

        public void ClosePanelAsUIID<T>(T uiId)
        {
            AbstractPanel panel;
            if (m_Panels.TryGetValue(uiId.ToString(), out panel))
            {
                ClosePanel(panel);
            }
        }

        internal void ClosePanel(AbstractPanel panel)
        {
            if (panel == null)
            {
                return;
            }
            AbstractPanel known;
            // Only the instance cached under that name is removed; another instance with the same
            // name leaves the cache unchanged, though CloseByMgr still runs on it.
            if (m_Panels.TryGetValue(panel.gameObject.name, out known) && known == panel)
            {
                m_Panels.Remove(panel.gameObject.name);
            }
            panel.CloseByMgr();
        }

        private AbstractPanel GetOrCreate(string name)
        {
            AbstractPanel panel;
            // A cached panel whose object was destroyed compares equal to null under Unity's check
            // and is recreated.
            if (m_Panels.TryGetValue(name, out panel) && panel != null)
            {
                return panel;
            }
            var prefab = Resources.Load("UI/" + name) as GameObject;
            if (prefab == null)
            {
                Log.e("UIMgr: no panel prefab UI/" + name);
                return null;
            }
            UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
            if (root == null)
            {
                root = new GameObject("UIRoot").AddComponent<UIRoot>();
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            // This name is the key ClosePanel looks the panel up by, so renaming the object would
            // leave its cache entry behind.
            go.name = name;
            go.transform.SetParent(root.transform, false);
            panel = go.GetComponent<AbstractPanel>();
            if (panel == null)
            {
                Log.e("UIMgr: UI/" + name + " has no panel component");
                UnityEngine.Object.Destroy(go);
                return null;
            }
            m_Panels[name] = panel;
            return panel;
        }
    }
}
