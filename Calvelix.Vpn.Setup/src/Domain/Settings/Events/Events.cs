/*
 * Defines settings-change event messages. Each one is an immutable holder whose constructor stores
 * one value in a read-only field and exposes it through a getter-only property;
 * AutoConnectStatusChanged stores two. None of them has any behaviour beyond that, so what a
 * change means is decided by the code that creates and handles these objects. Only
 * ExperimentsChanged copies its input. The other reference-typed payloads are kept as the same
 * object the caller passed in.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings.Events {
    /// <summary>
    /// Holds the new location exactly as passed. No null check is made, so a handler may receive
    /// null.
    /// </summary>
    public class AutoConnectLocationChanged {
        private readonly Location _newLocation;

        public AutoConnectLocationChanged(Location newLocation) {
            _newLocation = newLocation;
        }

        public Location NewLocation => _newLocation;
    }

    public class OptimalLocationTypeChanged {
        private readonly OptimalLocationType _optimalType;

        public OptimalLocationTypeChanged(OptimalLocationType optimalType) {
            _optimalType = optimalType;
        }

        public OptimalLocationType OptimalType => _optimalType;
    }

    public class LocalNetworkVisibilityChanged {
        private readonly bool _isVisible;

        public LocalNetworkVisibilityChanged(bool isVisible) {
            _isVisible = isVisible;
        }

        public bool IsVisible => _isVisible;
    }

    public class LanguageChanged {
        private readonly CultureInfo _culture;

        public LanguageChanged(CultureInfo culture) {
            _culture = culture;
        }

        public CultureInfo Culture => _culture;
    }

    public class StartWithOsChanged {
        private readonly bool _isOn;

        public StartWithOsChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    /// <summary>
    /// Reports only the on/off state. The list of apps travels separately in
    /// ReverseWhitelistedAppsChanged.
    /// </summary>
    public class ReverseWhitelisterStatusChanged {
        private readonly bool _isOn;

        public ReverseWhitelisterStatusChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    /// <summary>
    /// Stores the caller's list reference, so items added to or removed from that list after
    /// publishing are seen by every handler holding this event.
    /// </summary>
    public class ReverseWhitelistedAppsChanged {
        private readonly List<UserApplication> _whitelistedApps;

        public ReverseWhitelistedAppsChanged(List<UserApplication> whitelistedApps) {
            _whitelistedApps = whitelistedApps;
        }

        public List<UserApplication> WhitelistedApps => _whitelistedApps;
    }

    public class RestrictionModeStatusChanged {
        private readonly bool _isOn;

        public RestrictionModeStatusChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    /// <summary>
    /// Pairs the new on/off state with a second, independent flag. The constructor accepts all four
    /// combinations, so a handler cannot assume that an off state comes with
    /// ShouldConnectImmediately set to false.
    /// </summary>
    public class AutoConnectStatusChanged {
        private readonly bool _isOn;
        private readonly bool _shouldConnectImmediately;

        public AutoConnectStatusChanged(bool isOn, bool shouldConnectImmediately) {
            _isOn = isOn;
            _shouldConnectImmediately = shouldConnectImmediately;
        }

        public bool IsOn => _isOn;

        public bool ShouldConnectImmediately => _shouldConnectImmediately;
    }

    public class TransferredDataSettingChanged {
        private readonly bool _isOn;

        public TransferredDataSettingChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    public class ListenIpRotatorChanged {
        private readonly bool _isOn;

        public ListenIpRotatorChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    public class CleanWebChanged {
        private readonly bool _isOn;

        public CleanWebChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    public class DarkModeChanged {
        private readonly bool _isOn;

        public DarkModeChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    public class CrashReportingChanged {
        private readonly bool _isOn;

        public CrashReportingChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    public class NotificationsStatusChanged {
        private readonly bool _isOn;

        public NotificationsStatusChanged(bool isOn) {
            _isOn = isOn;
        }

        public bool IsOn => _isOn;
    }

    public class ExperimentsChanged {
        private readonly IReadOnlyList<Experiment> _experiments;

        public ExperimentsChanged(IEnumerable<Experiment> experiments) {
            // ToList takes a snapshot: the sequence is enumerated once here, and later changes to
            // the source are not reflected. A null argument throws ArgumentNullException at
            // construction.
            _experiments = experiments.ToList();
        }

        public IReadOnlyList<Experiment> Experiments => _experiments;
    }

    /// <summary>
    /// Like AutoConnectLocationChanged, this stores the location reference without copying or
    /// checking it.
    /// </summary>
    public class PreferredLocationChanged {
        private readonly Location _location;

        public PreferredLocationChanged(Location location) {
            _location = location;
        }

        public Location Location => _location;
    }

    /// <summary>
    /// Passes the whole settings object rather than a single field, sharing the caller's instance.
    /// </summary>
    public class MaliciousNetworkDetectionSettingsChanged {
        private readonly MaliciousNetworkDetectionSettings _settings;

        public MaliciousNetworkDetectionSettingsChanged(MaliciousNetworkDetectionSettings settings) {
            _settings = settings;
        }

        public MaliciousNetworkDetectionSettings Settings => _settings;
    }
}
