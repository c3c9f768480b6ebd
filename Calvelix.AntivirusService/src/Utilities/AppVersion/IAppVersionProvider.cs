/*
 * Supplies the application's version as a System.Version.
 */
using System;

namespace Calvelix.Utilities.AppVersion
{
    public interface IAppVersionProvider
    {
        Version GetVersion();
    }
}
