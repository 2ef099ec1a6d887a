/*
 * Adapts a ConfigLoader to the System.ComponentModel License base, reading the key from the loader
 * and forwarding disposal to it.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Shared
{
  [ComVisible(false)]
  internal class LicenseWrapper : License
  {
    private ConfigLoader loader;

    public LicenseWrapper(ConfigLoader loader)
    {
      this.loader = loader;
    }

    public override string LicenseKey
    {
      get
      {
        return this.loader.Key;
      }
    }

    /// <summary>
    /// Disposal calls Release on the same loader that Handle returns.
    /// </summary>
    public override void Dispose()
    {
      this.loader.Release();
    }

    public ConfigLoader Handle
    {
      get
      {
        return this.loader;
      }
    }
  }
}
