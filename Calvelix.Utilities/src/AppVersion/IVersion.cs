/*
 * Pairs a numeric System.Version with a release stage value.
 */
using System;
using Calvelix.Utilities.AppVersion.Models;

namespace Calvelix.Utilities.AppVersion;

public interface IVersion
{
    Version Version { get; }

    ReleaseStage ReleaseStage { get; }
}
