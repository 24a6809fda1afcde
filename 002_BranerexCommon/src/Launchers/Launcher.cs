/*
 * Turns start at user logon on and off by keeping a value, named after the entry assembly, in the
 * current user's Run registry key; the stored command is the quoted executable path followed by
 * -silent.
 */
using System.Reflection;
using Microsoft.Win32;

namespace Branerex.Common.Launchers
{
    public class Launcher : ILauncher
    {
        public bool Enabled
        {
            get
            {
                // OpenSubKey returns null when the Run key is missing: then launching is off.
                using (var startupKey = Registry.CurrentUser.OpenSubKey(_key))
                    return (startupKey?.GetValue(_name) as string == _path);
            }
            set
            {
                if (value)
                {
                    Enable();
                }
                else
                {
                    Disable();
                }
            }
        }
        /// <summary>
        /// Deletes the value only when it holds exactly this executable's command, so a same-named
        /// entry pointing elsewhere is left alone.
        /// </summary>
        public void Disable()
        {
            using (var startupKey = Registry.CurrentUser.OpenSubKey(_key, true))
                if (startupKey?.GetValue(_name) as string == _path)
                    startupKey.DeleteValue(_name);
        }
        /// <summary>
        /// CreateSubKey opens the Run key or creates it if missing, and the value is written only
        /// when it differs.
        /// </summary>
        public void Enable()
        {
            using (var startupKey = Registry.CurrentUser.CreateSubKey(_key, true))
                if (startupKey.GetValue(_name) as string != _path)
                    startupKey.SetValue(_name, _path);
        }

        private readonly string _key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private readonly string _name = Assembly.GetEntryAssembly().GetName().Name;
        private readonly string _path = "\"" + Assembly.GetEntryAssembly().Location + "\" -silent";
    }
}
