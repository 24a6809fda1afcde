/*
 * Persists the vid and token pair and the streaming-notification flag in the application settings,
 * and saves on every assignment. The static constructor runs once before first use; if
 * UpgradeRequired is set, it calls Upgrade, then clears and saves the flag so that later runs skip
 * it.
 */
using Branerex.Model.Data;

namespace Branerex.Model.Storages
{
  internal class SettingsStorage : IStorage
  {
    public IdData Id
    {
      get
      {
        // Each read builds a new IdData, so changes to that object are kept only if it is assigned
        // back through the setter.
        return new IdData
        {
          Token = Properties.Settings.Default.Token,
          Vid = Properties.Settings.Default.Vid
        };
      }

      set
      {
        Properties.Settings.Default.Vid = value.Vid;
        Properties.Settings.Default.Token = value.Token;
        Properties.Settings.Default.Save();

        // The vid is logged in full.
        Logger.Instance.Debug("Vid: " + value.Vid);
        // The token value itself is never logged, only whether it is present.
        Logger.Instance.Debug("Token: " + (string.IsNullOrEmpty(value.Token) ? "<empty>" : "<set>"));
      }
    }

    public bool NotifyStreaming
    {
      get { return Properties.Settings.Default.NotifyStreaming; }
      set
      {
        Properties.Settings.Default.NotifyStreaming = value;
        Properties.Settings.Default.Save();
      }
    }

    static SettingsStorage()
    {
      if (Properties.Settings.Default.UpgradeRequired)
      {
        Properties.Settings.Default.Upgrade();
        Properties.Settings.Default.UpgradeRequired = false;
        Properties.Settings.Default.Save();
      }
    }
  }
}
