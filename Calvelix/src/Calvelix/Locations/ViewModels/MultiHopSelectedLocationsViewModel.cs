/*
 * Drives the two-slot entry/exit picker of the multi-hop editor from LocationResultMessage
 * results. With no existing location, the first result becomes the entry, updates the slot codes
 * and announces EntryLocationSelectedMessage; the next result becomes the exit, after which the
 * manager creates the multi-hop location and ShowConnectionCreatedMessage is published. With an
 * existing location the editor starts in ExitLocationEditing, and each result replaces that
 * location's exit and navigates back. RevertEntryLocationMessage clears the entry and restores the
 * initial state, and a disabled instance ignores results.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Home;
using Calvelix.Locations.Managers;
using Calvelix.Locations.Messages;

namespace Calvelix.Locations.ViewModels
{
    public class MultiHopSelectedLocationsViewModel : AppScreen, IHandle<LocationResultMessage>, IHandle<RevertEntryLocationMessage>
    {
        public delegate MultiHopSelectedLocationsViewModel Factory(bool isEnabled, Location existingLocation);
        
        /// <summary>
        /// Location1Code and Location2Code hold either a chosen location's Code or one of these two
        /// placeholder values.
        /// </summary>
        private const string GlobeFlag = "Default";
        private const string EmptyFlag = "Empty";
        private readonly IMultiHopLocationManager _multiHopLocationManager;
        private readonly bool _isEnabled;
        private readonly Location _existingLocation;
        private readonly IAppNavigator _appNavigator;
        
        private Location _entry;
        private Location _exit;
        private string _location1Code;
        private string _location2Code;
        private MultiHopEditorState _editorState;

        public MultiHopSelectedLocationsViewModel(IEventAggregator eventAggregator, 
            IAnalyticsController analyticsController,
            IMultiHopLocationManager multiHopLocationManager,
            IAppNavigator appNavigator,
            bool isEnabled, 
            Location existingLocation) : base(eventAggregator, analyticsController)
        {
            _multiHopLocationManager = multiHopLocationManager;
            _isEnabled = isEnabled;
            _existingLocation = existingLocation;
            _appNavigator = appNavigator;

            SetInitialState();
        }

        public string Location1Code
        {
            get => _location1Code;
            set => Set(ref _location1Code, value);
        }

        public string Location2Code
        {
            get => _location2Code;
            set => Set(ref _location2Code, value);
        }

        public MultiHopEditorState EditorState
        {
            get => _editorState;
            set => Set(ref _editorState, value);
        }

        public async Task HandleAsync(LocationResultMessage message, CancellationToken cancellationToken)
        {
            if (_isEnabled == false)
            {
                return;
            }
            
            // The editing check comes first, so in ExitLocationEditing results never touch _entry
            // and no new location is created.
            if (EditorState == MultiHopEditorState.ExitLocationEditing)
            {
                await ModifyExistingLocation(message.Location);
                return;
            }

            Location location = message.Location;

            if (_entry == null)
            {
                await SelectEntryLocation(location);
                return;
            }

            // _entry stays set after creation, so any further result is taken as another exit for
            // the same entry.
            _exit = location;
            var multiHopLocation = await _multiHopLocationManager.CreateLocation(_entry, _exit);

            await PublishMessageSilently(new ShowConnectionCreatedMessage(multiHopLocation));
        }

        public Task HandleAsync(RevertEntryLocationMessage message, CancellationToken cancellationToken)
        {
            // The entry and state are reset even when disabled, where SetInitialState then returns
            // early and leaves the slot codes unchanged; with an existing location,
            // SetInitialState moves the state straight back to ExitLocationEditing.
            _entry = null;

            EditorState = MultiHopEditorState.EntryLocationSelection;

            SetInitialState();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs from the constructor and after a revert; the entry slot shows the globe placeholder
        /// and the exit slot the empty one.
        /// </summary>
        private void SetInitialState()
        {
            if (_isEnabled == false)
            {
                return;
            }

            if (_existingLocation != null)
            {
                EditorState = MultiHopEditorState.ExitLocationEditing;
            }

            Location1Code = GlobeFlag;
            Location2Code = EmptyFlag;
        }

        private async Task SelectEntryLocation(Location location)
        {
            // The entry's code fills slot 1 and the globe placeholder moves to slot 2; the
            // published message is what makes editor lists hide their optimal item and the
            // no-results screen switch its text.
            _entry = location;

            Location1Code = _entry.Code;
            Location2Code = GlobeFlag;

            EditorState = MultiHopEditorState.ExitLocationSelection;

            await PublishMessageSilently(new EntryLocationSelectedMessage());
        }

        private async Task ModifyExistingLocation(Location newExit)
        {
            // The exit change is awaited before the screen is left.
            await _multiHopLocationManager.ChangeExitLocation(_existingLocation, newExit);
            await _appNavigator.GoToPreviousScreen();
        }
    }
}
