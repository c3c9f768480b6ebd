/*
 * Runs certificate checks over dependency files and passes the ones that fail to the subclass.
 * Each ValidationData group names a validator, its providers and its exclusions. The paths from
 * all providers in a group are merged, and each existing file is checked. Failures from every
 * group are joined into one array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.Security.Providers;

namespace Calvelix.Utilities.Security.Validators;

public abstract class DependenciesValidatorBase : IDependenciesValidator
{
    protected abstract IEnumerable<ValidationData> GetValidationData();

    protected abstract Task OnValidationFinished(string[] unverifiedFiles);

    private readonly IFileSystemService _fileSystemService;
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    protected DependenciesValidatorBase(IFileSystemService fileSystemService)
    {
        _fileSystemService = fileSystemService;
    }

    public async Task ValidateDependencies()
    {
        // The whole pass runs on a thread-pool task, so the synchronous provider and validator
        // calls don't block the caller.
        await Task.Run(async () =>
        {
            _logger.Info("Validating dependencies");

            var unverifiedFiles = GetValidationData().SelectMany(v => ValidateFiles(v.Validator, GetDependencies(v.Providers, v.Exclusions)))
                .ToArray();

            await OnValidationFinished(unverifiedFiles);
        });
    }

    private string[] ValidateFiles(ICertificateValidator validator, IEnumerable<string> filesToValidate)
    {
        // A missing file is skipped rather than reported; only existing files that ValidateFile
        // rejects are returned.
        return filesToValidate
            .Where(_fileSystemService.FileExists)
            .Where(f => !validator.ValidateFile(f))
            .ToArray();
    }

    private static IEnumerable<string> GetDependencies(IDependenciesProvider[] providers, string[] exclusions)
    {
        // Every provider gets the same exclusions, and a path that two providers report, in any
        // letter case, is validated once.
        return providers.SelectMany(p => p.GetDependencies(exclusions))
            .Distinct(StringComparer.OrdinalIgnoreCase);
    }

    protected record ValidationData
    {
        public required ICertificateValidator Validator { get; init; }
        public required IDependenciesProvider[] Providers { get; init; }
        public required string[] Exclusions { get; init; }
    }
}
