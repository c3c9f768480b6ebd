using System;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Update.Internals.Storage;
using Calvelix.Update.Internals.Utility;

namespace Calvelix.Update.Internals
{
    /// <summary>
    /// Finds the newest update of a channel, downloads its setup once and keeps it per channel
    /// until the user runs that version or a newer one.
    /// </summary>
    internal class UpdateManager
    {
        private readonly IUpdateRepository _updateRepository;
        private readonly IUpdateFacade _updateFacade;
        private readonly IFileSystemService _fileSystemService;

        public UpdateManager(IUpdateRepository updateRepository, IUpdateFacade updateFacade, IFileSystemService fileSystemService)
        {
            _updateRepository = updateRepository;
            _updateFacade = updateFacade;
            _fileSystemService = fileSystemService;
        }

        public async Task<UpdateInfo> FindNewestUpdate(string updateChannel, Version userVersion, int userUpdateLevel, bool isArm64)
        {
            var update = await _updateFacade.GetUpdate(updateChannel, userVersion, userUpdateLevel, isArm64);
            if (!update.HasValue)
            {
                return UpdateInfo.CreateUnavailableUpdate();
            }

            return IsDownloaded(updateChannel, update.Value)
                ? UpdateInfo.CreateDownloadedUpdate(update.Value.Type, update.Value.Title, update.Value.Description)
                : UpdateInfo.CreateAvailableUpdate(update.Value.Type, update.Value.Title, update.Value.Description);
        }

        public async Task<UpdateInfo> DownloadNewestUpdate(string updateChannel, Version userVersion, int userUpdateLevel, bool isArm64)
        {
            var update = await _updateFacade.GetUpdate(updateChannel, userVersion, userUpdateLevel, isArm64);
            if (!update.HasValue)
            {
                return UpdateInfo.CreateUnavailableUpdate();
            }

            var newest = update.Value;
            if (!IsDownloaded(updateChannel, newest))
            {
                var setupFile = await _updateFacade.GetSetupFile(updateChannel, userVersion, newest, isArm64);
                if (!setupFile.HasValue)
                {
                    throw new UpdateException("Downloaded setup file is not valid.");
                }

                _updateRepository.Save(new StoredUpdate
                {
                    Channel = updateChannel,
                    Version = newest.Version,
                    Type = newest.Type,
                    Title = newest.Title,
                    Description = newest.Description,
                    SetupPath = setupFile.Value,
                    Arguments = isArm64 ? newest.ArmArguments : newest.Arguments
                });
            }

            return UpdateInfo.CreateDownloadedUpdate(newest.Type, newest.Title, newest.Description);
        }

        /// <summary>
        /// Deletes the setups of versions the user already runs, or older ones.
        /// </summary>
        public Task RemoveUpdates(Version userVersion)
        {
            foreach (var stored in _updateRepository.GetAll().Where(u => u.Version <= userVersion))
            {
                _fileSystemService.DeleteFile(stored.SetupPath);
                _updateRepository.Remove(stored);
            }

            return Task.CompletedTask;
        }

        public string GetStoredInstallerPath(string updateChannel)
        {
            var stored = _updateRepository.Get(updateChannel);

            return stored != null && _fileSystemService.FileExists(stored.SetupPath) ? stored.SetupPath : null;
        }

        public StoredUpdate GetStoredUpdate(string updateChannel) =>
            _updateRepository.Get(updateChannel) ?? throw new UpdateException($"No downloaded update for channel {updateChannel}.");

        private bool IsDownloaded(string updateChannel, Update update)
        {
            var stored = _updateRepository.Get(updateChannel);

            return stored != null && stored.Version == update.Version && _fileSystemService.FileExists(stored.SetupPath);
        }
    }
}
