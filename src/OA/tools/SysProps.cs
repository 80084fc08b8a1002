/*
 * Keeps settings in a static string dictionary mirrored in a subkey of the current user's registry
 * SOFTWARE key. init loads a fixed list of names, put and get work only in memory, and save writes
 * every held entry back.
 */
using System;
using System.Collections.Generic;

namespace IMClient.OA.tools
{
    class SysProps
    {
        private static Dictionary<String, String> props = new Dictionary<String, String>();

        public static void put(String key, String value)
        {
            // An existing key is removed and re-added, so each key holds only its latest value and
            // a repeated put never throws.
            if (!props.ContainsKey(key)) props.Add(key, value);
            else
            {
                props.Remove(key);
                props.Add(key, value);
            }
        }

        public static String get(String key)
        {
            // A missing key reads as an empty string rather than throwing, which is why init tests
            // for "" to spot an unset value.
            return props.ContainsKey(key)?props[key]:"";
        }

        public static void init()
        {
            put("USERNAME", SysProps.GetRegistData("USERNAME"));
            put("PASSWORD", SysProps.GetRegistData("PASSWORD"));
            put("ADDRESS1", SysProps.GetRegistData("ADDRESS1"));
            put("ADDRESS2", SysProps.GetRegistData("ADDRESS2"));
            put("ADDR", SysProps.GetRegistData("ADDR"));
            put("REMIND_PWD", SysProps.GetRegistData("REMIND_PWD"));
            put("AUTO_LOGIN", SysProps.GetRegistData("AUTO_LOGIN"));
            put("IMPIC", SysProps.GetRegistData("IMPIC"));
            put("isBold", SysProps.GetRegistData("isBold"));
            put("isItalic", SysProps.GetRegistData("isItalic"));
            put("isUnderline", SysProps.GetRegistData("isUnderline"));
            put("ff", SysProps.GetRegistData("ff"));
            put("fs", SysProps.GetRegistData("fs"));
            put("color", SysProps.GetRegistData("color"));
            put("enter", SysProps.GetRegistData("enter"));
            // An unset enter setting falls back to "2", so after init get("enter") is never empty
            // while other keys may stay empty.
            if ("".Equals(get("enter"))) put("enter", "2");
            put("x", SysProps.GetRegistData("x"));
            put("y", SysProps.GetRegistData("y"));
            put("height", SysProps.GetRegistData("height"));
            put("width", SysProps.GetRegistData("width"));
        }

        private static String GetRegistData(String name)
        {
            String registData;
            // The settings are the user's own: SOFTWARE under CurrentUser can be opened for writing
            // without administrator rights, and every read goes through here.
            Microsoft.Win32.RegistryKey HKCU = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey softRegistryKey = HKCU.OpenSubKey("SOFTWARE", true);
            // The subkey is created first and that handle closed so the OpenSubKey below finds it
            // on a first run, before anything has been saved.
            softRegistryKey.CreateSubKey("JALRIREX").Close();
            Microsoft.Win32.RegistryKey appRegistryKey = softRegistryKey.OpenSubKey("JALRIREX", true);
            // A value absent from the subkey comes back as the empty-string default.
            registData = appRegistryKey.GetValue(name, "").ToString();
            appRegistryKey.Close();
            softRegistryKey.Close();
            return registData;

        }


        private static void WriteRegedit(String name, String tovalue) //写入
        {
            Microsoft.Win32.RegistryKey HKCU = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey softRegistryKey = HKCU.OpenSubKey("SOFTWARE", true);
            // CreateSubKey opens the subkey when it already exists, so the same call serves the
            // first write and later ones.
            Microsoft.Win32.RegistryKey appRegistryKey = softRegistryKey.CreateSubKey("JALRIREX");
            appRegistryKey.SetValue(name, tovalue);
            appRegistryKey.Close();
            softRegistryKey.Close();

        }


        public static void save()
        {
            // Every held entry is written, empty ones included, and each write reopens the
            // registry keys.
            foreach (String key in props.Keys)
            {
                WriteRegedit(key, props[key]);
            }
        }
    }
}
