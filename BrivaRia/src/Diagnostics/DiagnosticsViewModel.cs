/*
 * Screen model for a diagnostics form that holds the user's email and comment, requires an email,
 * and sends logs through the diagnostics manager. Collect gathers log file search infos from the
 * app-data and temp folders, custom files from command-line data and the available domain. It then
 * reports the outcome to the home flow by publishing a message on the UI thread. A busy flag
 * blocks overlapping sends, and the time of the last success holds back repeats for five minutes.
 * Back returns home without the success animation.
 */
using Caliburn.Micro;
using BrivaRia;
using Calvelix.Infrastructure.Diagnostics.Logging;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;
using BrivaRia.Constants;
using BrivaRia.Providers;
using BrivaRia.Diagnostics.Services;
using BrivaRia.Home.Messages;
using System;
using System.Threading.Tasks;
using NLog;

namespace BrivaRia.Diagnostics;

public class DiagnosticsViewModel : AppScreen
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ILogFileManager _logFileManager;
    private readonly IDiagnosticsManager _diagnosticsManager;
    private readonly IDiagnosticsCustomFilesService _iDiagnosticsCustomFilesService;
    private readonly ICommandLineArgProvider _commandLineArgProvider;
    private readonly IRelease _release;
    private readonly string _userId;
    private readonly TimeProvider _timeProvider;
    private string? _email;
    private string? _comment;
    private string? _errorMessage;
    private bool _isIncorrectInput;
    private bool _isBusy;
    /// <summary>
    /// Starts a day in the past so the five-minute gate is open on first use; it is set to the
    /// current time after each successful send.
    /// </summary>
    private DateTime _lastTimeCollectionSucceeded;
    public DiagnosticsViewModel(
        IEventAggregator eventAggregator,
        ILogFileManager logFileManager,
        Models.UserDetails userDetails,
        IDiagnosticsManager diagnosticsManager,
        TimeProvider timeProvider,
        IDiagnosticsCustomFilesService iDiagnosticsCustomFilesService,
        ICommandLineArgProvider commandLineArgProvider,
        IRelease release
    )
    {
        _eventAggregator = eventAggregator;
        _logFileManager = logFileManager;
        _diagnosticsManager = diagnosticsManager;
        // Only the user id is kept from the details; the email just seeds the editable Email
        // property.
        _userId = userDetails.UserId;
        _timeProvider = timeProvider;
        _iDiagnosticsCustomFilesService = iDiagnosticsCustomFilesService;
        _commandLineArgProvider = commandLineArgProvider;
        _release = release;
        _lastTimeCollectionSucceeded = _timeProvider.GetUtcNow().DateTime.AddDays(-1); // exclude force close
        Email = userDetails.Email;
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => Set(ref _isBusy, value);
    }

    public bool IsIncorrectInput
    {
        get => _isIncorrectInput;
        set => Set(ref _isIncorrectInput, value);
    }

    public string? Email
    {
        get => _email;
        set => Set(ref _email, value);
    }

    public string? Comment
    {
        get => _comment;
        set => Set(ref _comment, value);
    }

    public string? ErrorMessage
    {
        get => _errorMessage;
        set => Set(ref _errorMessage, value);
    }

    public void Back() => _eventAggregator.PublishOnUIThreadAsync(new ShowHomeMessage(showSuccessAnimation: false));

    public async Task Collect()
    {
        // Ignores a second Collect while a send is still running, such as a repeated button press.
        if (IsBusy)
        {
            return;
        }

        // Within five minutes of a success the send is skipped and the home screen is shown with
        // the success animation instead.
        if (!CanDoCollection())
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ShowHomeMessage(showSuccessAnimation: true));
            return;
        }

        // On an empty email, ValidateInput sets the error text and flag instead, and nothing is
        // sent.
        if (ValidateInput())
        {
            IsBusy = true;

            try
            {
                var fileSearchInfos = _logFileManager.GetLogFileSearchInfos(SpecialFoldersPaths.AppDataFolder, SpecialFoldersPaths.TempFolder);
                var customFiles = _iDiagnosticsCustomFilesService.GetCustomFilesFromCommandLineArgs();
                var availableDomain = _commandLineArgProvider.GetAvailableDomain();
                // Email is non-empty here because ValidateInput passed; the last argument tags the
                // sender with the release version, and the returned id goes into the sent message.
                var id = await _diagnosticsManager.SendDiagnostics(Email!, "from_diagnostics_app",
                    fileSearchInfos, customFiles, availableDomain, _userId, Comment, $"CalvelixWindows/{_release.GetVersion()}");
                // Fields are cleared only on success, so a failed send keeps the user's input for
                // a retry.
                Email = string.Empty;
                Comment = string.Empty;
                _lastTimeCollectionSucceeded = _timeProvider.GetUtcNow().DateTime;
                await _eventAggregator.PublishOnUIThreadAsync(new ShowDiagnosticsSentWithIdMessage(id));
            }
            catch (Exception e)
            {
                // Any failure in gathering or sending is logged and turned into a failure message;
                // the success time is left unchanged, so a retry is allowed at once.
                Logger.Error(e);
                await _eventAggregator.PublishOnUIThreadAsync(new ShowDiagnosticsFailureMessage());
            }
            finally
            {
                // Runs after both success and failure, so the form is never left locked.
                IsBusy = false;
            }
        }
    }

    /// <summary>
    /// Uses strict greater-than: a success at 10:00 blocks every call up to and including 10:05,
    /// and the next call after that goes through.
    /// </summary>
    private bool CanDoCollection() => (_timeProvider.GetUtcNow().DateTime - _lastTimeCollectionSucceeded).TotalMinutes > 5;

    /// <summary>
    /// Only null or empty is rejected, so an email of spaces passes; a valid email also clears any
    /// earlier error text and flag.
    /// </summary>
    private bool ValidateInput()
    {
        if (string.IsNullOrEmpty(Email))
        {
            ErrorMessage = Resources.Texts.Texts.EmailRequired_ErrorText;
            IsIncorrectInput = true;
            return false;
        }
        IsIncorrectInput = false;
        ErrorMessage = null;
        return true;
    }

    private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();
}
