/*
 * Drives the custom location import screen. A company-channel user picks a .conf file, the
 * importer processes it, and the outcome is published on the UI thread as CustomLocationImported
 * or CustomLocationImportFailed. Deleting a stored location first needs a confirmation dialog. The
 * Locations list is loaded from the repository at initialization and replaced whenever a
 * CustomLocationsChanged event arrives; import and delete never edit it directly.
 */
using Caliburn.Micro;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Locations.CustomLocation.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Domain.CustomLocation;
using Calvelix.Infrastructure.CustomLocation;
using Calvelix.Infrastructure.CustomLocation.Options;
using Calvelix.Infrastructure.CustomLocation.Repository;
using Location = Calvelix.Domain.Locations.CustomLocation;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Locations.CustomLocation.ViewModels
{
    public class CustomLocationImportViewModel : AppScreen, IHandle<CustomLocationsChanged>       
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IFileDialogManager _fileDialogManager;
        private readonly ICustomLocationImporter _importer;
        private readonly ICustomLocationRepository _repository;
        private readonly CompanyChannelOptions _options;
        private bool _isEnabled;

        public BindableCollection<Location> Locations { get; } = new BindableCollection<Location>();

        public CustomLocationImportViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            ILegacyDialogManager dialogManager, IFileDialogManager fileDialogManager, ICustomLocationImporter importer, 
            ICustomLocationRepository repository, CompanyChannelOptions options) : base(eventAggregator, analyticsController)
        {
            _eventAggregator = eventAggregator;
            _dialogManager = dialogManager;
            _fileDialogManager = fileDialogManager;
            _importer = importer;
            _repository = repository;
            _options = options;
        }

        /// <summary>
        /// Computed on each read but raises no change notification of its own; UpdateLocationsList
        /// raises it instead. Example: with a maximum of 5, four locations give true and five give
        /// false.
        /// </summary>
        public bool IsImportEnabled => Locations.Count < _options.MaxCustomLocationsCount;
        public bool IsEnabled 
        { 
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        public Task HandleAsync(CustomLocationsChanged message, CancellationToken cancellationToken)
        {
            UpdateLocationsList(message.Locations);
            return Task.CompletedTask;
        }

        public async Task Delete(Location location)
        {
            await ShowDeleteConfirmationDialog(location);
        }

        public async Task Import()
        {
            // Only the first chosen path is used; a cancelled dialog returns no files,
            // FirstOrDefault gives null, and the import ends quietly.
            string selectedFile = SelectConfigFile();
            if(string.IsNullOrEmpty(selectedFile)) return;

            (bool isSuccess, _, CustomLocationMetadata? metadata) = await _importer.ImportConfig(selectedFile);

            // Success also requires metadata, so a reported success without metadata is published
            // as a failure. metadata.Name is passed as the success event's argument.
            if(isSuccess && metadata is not null)
                await _eventAggregator.PublishOnUIThreadAsync(new CustomLocationImported(metadata.Name));
            else
                await _eventAggregator.PublishOnUIThreadAsync(new CustomLocationImportFailed());
        }

        internal override async Task InitializeAsync()
        {
            // Only company-channel options enable the screen; otherwise the repository is not
            // queried and the list stays empty until an event fills it.
            IsEnabled = _options.IsCompany;

            if(!IsEnabled) return;

            UpdateLocationsList(await _repository.GetLocations());
        }

        private void UpdateLocationsList(IEnumerable<Location> locations)
        {
            // Clear followed by AddRange replaces the contents, so a repeated snapshot never
            // leaves duplicates.
            Locations.Clear();
            Locations.AddRange(locations);
            // IsImportEnabled depends on Locations.Count, so it must be re-announced after every
            // list change or import availability would go stale.
            NotifyOfPropertyChange(nameof(IsImportEnabled));
        }

        private async Task ShowDeleteConfirmationDialog(Location location) 
        {
            await _dialogManager.Show(
                    dialogType: DialogTemplate.DialogIconType.Warning,
                    header: string.Format(CultureInfo.InvariantCulture, Texts.CustomLocation_ConfirmationDialog_DeleteConfig, location.Name),
                    primaryActionText: Texts.Delete_ButtonText,
                    secondaryActionText: Texts.Cancel,
                    primaryAction: async () => await DeleteLocation(location)
                    );
        }

        private async Task DeleteLocation(Location location)
        {
            // Deletes by Id only; the displayed list is left unchanged here.
            await _repository.DeleteLocation(location.Id);
        }

        private string SelectConfigFile() =>
            _fileDialogManager.GetFiles(defaultExtension: ".conf",filter: "Config Files (*.conf)|*.conf|All Files (*.*)|*.*").FirstOrDefault();
    }
}
