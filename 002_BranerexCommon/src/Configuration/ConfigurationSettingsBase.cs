/*
 * Wraps ApplicationSettingsBase so every indexer read and write, and every save, runs under one
 * lock, and each assigned value is saved at once. The constructor also readies the per-user file
 * before first use.
 */
using System.Configuration;
using System.IO;
using System.Xml;

namespace Branerex.Common.Configuration
{
    public class ConfigurationSettingsBase : ApplicationSettingsBase
    {
        /// <summary>
        /// Reads, writes and saves come from several timer threads; one lock keeps them from
        /// overlapping on the file.
        /// </summary>
        private readonly object _guard = new object();

        /// <summary>
        /// A missing per-user file gets values carried over by Upgrade, and one whose XML fails to
        /// parse is deleted. Save runs in finally either way, even while another exception is
        /// propagating.
        /// </summary>
        protected ConfigurationSettingsBase()
        {
            try
            {
                var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                if (!configuration.HasFile)
                {
                    Upgrade();
                }
            }
            catch (ConfigurationErrorsException ex)
            {
                if (ex.InnerException is XmlException)
                {
                    if (!string.IsNullOrEmpty(ex.Filename) && File.Exists(ex.Filename))
                    {
                        File.Delete(ex.Filename);
                    }
                }
            }
            finally
            {
                Save();
            }
        }

        public sealed override void Save()
        {
            lock (_guard)
                base.Save();
        }
        public sealed override void Upgrade()
        {
            base.Upgrade();
        }
        public override object this[string propertyName]
        {
            get
            {
                lock (_guard)
                    return base[propertyName];
            }
            set
            {
                lock (_guard)
                {
                    base[propertyName] = value;
                    // Save takes the same lock again; Monitor locks are reentrant, so this nested
                    // call doesn't block.
                    Save();
                }
            }
        }
    }
}
