/*
 * Keeps a static map from shortcut names to Keys values. InitShortcuts fills it from stored
 * options under "keys/" plus the name, using a built-in default for each. SaveShortcuts writes the
 * map back, and SetKeys changes entries in memory only. GetKeys builds the map on first use.
 * SetKeys and SaveShortcuts need the map to exist already.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Utils
{
    public class ShortcutManager
    {
        static Dictionary<string, Keys> shortcuts;

        /// <summary>
        /// The stored value goes through ToString and KeysConverter, so text that does not parse
        /// throws to InitShortcuts.
        /// </summary>
        static void InitShortcut(string name, Keys defaultKey)
        {
            KeysConverter conv = new KeysConverter();
            object value = LOLUtils.GetOption("keys/" + name, conv.ConvertToString(defaultKey));
            shortcuts[name] = (Keys) conv.ConvertFromString(value.ToString());
        }

        public static void InitShortcuts()
        {
            shortcuts = new Dictionary<string, Keys>();

            // A failure leaves the entries read before it in place and skips the rest. GetKeys
            // then returns Keys.None for the skipped names.
            try
            {
                InitShortcut("Pause", Keys.Oemtilde);
                InitShortcut("ResetCamera", Keys.I);
                InitShortcut("ShowUI", Keys.U);
                InitShortcut("SetSpeed1", Keys.D1);
                InitShortcut("SetSpeed2", Keys.D2);
                InitShortcut("SetSpeed3", Keys.D3);
                InitShortcut("SetSpeed4", Keys.D4);
                InitShortcut("Screenshot", Keys.Snapshot);
            }
            catch (Exception e)
            {
                Logger.Log("Error initializing key shortcuts:\n" + e.ToString());
            }
        }

        public static void SaveShortcuts()
        {
            KeysConverter conv = new KeysConverter();

            // Saves every entry in the map, including names that were added only through SetKeys.
            foreach (string name in shortcuts.Keys)
                LOLUtils.SetOption("keys/" + name, conv.ConvertToString(shortcuts[name]));
        }

        public static void SetKeys(string shortcutName, Keys keys)
        {
            shortcuts[shortcutName] = keys;
        }

        public static Keys GetKeys(string shortcutName)
        {
            // Calling GetKeys first triggers the load, so the other methods work after it.
            if (shortcuts == null)
                InitShortcuts();

            if (shortcuts.ContainsKey(shortcutName))
                return shortcuts[shortcutName];
            return Keys.None;
        }

        public static string KeysToString(Keys keys)
        {
            KeysConverter converter = new KeysConverter();
            string str = converter.ConvertToString(keys);
            // Only this key gets a display override; every other key keeps the converter's text.
            if (str == "Oemtilde") str = "~";
            return str;
        }
    }
}
