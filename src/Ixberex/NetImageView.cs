using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Image shown from a URL. Stand-in: it keeps the URL and downloads nothing.
    /// </summary>
    public class NetImageView : MonoBehaviour
    {
        private string m_ImageUrl;

        public string imageUrl
        {
            get { return m_ImageUrl; }
            set { m_ImageUrl = value; }
        }
    }
}
