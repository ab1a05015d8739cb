/*
 * Serializable pair that ties a FontTypes value to a Unity Font asset.
 */
using System;
using UnityEngine;

namespace ObmeRix
{
    [Serializable]
    public struct FontAssetData
    {
        public FontTypes Type;
        public Font Font;
    }
}
