/*
 * Bundles two image names, a title, a description and two optional callbacks in one object. The
 * constructor copies each argument into its matching public field.
 */
using System;
using UnityEngine;

namespace SydaTia.Game
{
    public class EffectActivePanelData
    {
        public EffectActivePanelData(string bgImageName, string titleText, string descriptionText, string contentImageName, Action confirmCallback = null, Action closeCallback = null)
        {
            this.bgImageName = bgImageName;
            this.titleText = titleText;
            this.descriptionText = descriptionText;
            this.contentImageName = contentImageName;

            this.confirmCallback = confirmCallback;
            this.closeCallback = closeCallback;
        }

        /// <summary>
        /// The string.Empty initialisers are replaced by the only constructor, so passing null for
        /// a name or text leaves that field null.
        /// </summary>
        public string bgImageName = string.Empty;
        public string titleText = string.Empty;
        public string descriptionText = string.Empty;
        public string contentImageName = string.Empty;
        public System.Action confirmCallback;
        public System.Action closeCallback;
    }
}
