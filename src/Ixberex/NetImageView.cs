using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Image shown from a URL. Stand-in: it keeps the URL and downloads nothing.
    /// </summary>
    public class NetImageView : MonoBehaviour
    {
        public string imageUrl { get; set; }
    }
}
