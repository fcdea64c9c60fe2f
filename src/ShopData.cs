/*
 * Shop data with no fields; SetDefaultValue only calls SetDataDirty and Init does nothing.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class ShopData : DataDirtyHandler
    {
        public void SetDefaultValue()
        {
            SetDataDirty();
        }
    
        public void Init()
        {
        }
    }
}
