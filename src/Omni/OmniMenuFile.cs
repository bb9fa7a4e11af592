/*
 * Defines an Omni-version menu file that BinaryFormatter can rebuild. The serialization-info
 * constructor reads the stored MenuList and ShortcutIndex entries and sets version to 3. It then
 * gives an empty shortcut index eight zero slots and calls SetShortcutList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IRConfigurator.Data;

namespace IRConfigurator.Omni
{
    [Serializable]
    public class OmniMenuFile : MenuFile<OmniMenuItem>
    {
        public OmniMenuFile()
            : base(IRMENU_VERSION.IRMENU_VERSION_OMNI)
        {

        }

        /// <summary>
        /// contructor for de-serialization
        /// </summary>
        public OmniMenuFile(SerializationInfo info, StreamingContext ctxt) : base(IRMENU_VERSION.IRMENU_VERSION_OMNI)
        {
            version = 3;

            menuList    = (List<OmniMenuItem>)info.GetValue("MenuList", typeof(List<OmniMenuItem>));
            shortcutIndex = (List<byte>)info.GetValue("ShortcutIndex", typeof(List<byte>));

            if (shortcutIndex.Count == 0)
            {
                shortcutIndex.AddRange(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 });
            }

            SetShortcutList();
        }
    }
}
