using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The scene's UI canvas root; panels open under it.
    /// </summary>
    public class UIRoot : MonoBehaviour
    {
        public Camera uiCamera;
    }
}
