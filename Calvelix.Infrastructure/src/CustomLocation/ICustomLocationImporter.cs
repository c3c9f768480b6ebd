/*
 * Contract for importing a config file from a path into custom location metadata, wrapped in a
 * Result so that failure can be reported as a value.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Domain.CustomLocation;

namespace Calvelix.Infrastructure.CustomLocation;

public interface ICustomLocationImporter
{
    Task<Result<CustomLocationMetadata>> ImportConfig(string filePath);
}
