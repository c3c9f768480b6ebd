/*
 * Backs the extra-tools screen, which hosts the webcam protection and email scam checker button
 * view models and exposes two availability flags for a view to bind to. The flags start false and
 * are filled only in ScreenOpened: email scam checker availability comes from a MediatR query, and
 * webcam protection support comes from the injected options. The header text comes from a
 * translation key, and Dispose releases both reactive flags through a shared CompositeDisposable.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Reactive.Bindings;
using System.Reactive.Disposables;
using Reactive.Bindings.Extensions;
using TelleRen.Common.Options;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Features.EmailScamChecker.Queries;
using Calvelix.Settings.ViewModels;
using Caliburn.Micro;

namespace TelleRen.AdvancedFeatures.ViewModels
{
    public class AdvancedFeaturesViewModel : AppScreen, IWithHeader, IDisposable
    {
        private readonly WebcamProtectionOptions _webcamProtectionOptions;
        private readonly IMediator _mediator;
        private readonly CompositeDisposable _compositeDisposable = new();

        public AdvancedFeaturesViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            IMediator mediator,
            WebcamProtectionButtonViewModel webcamProtectionButton,
            EmailScamCheckerButtonViewModel emailScamCheckerButton,
            WebcamProtectionOptions webcamProtectionOptions) : base(eventAggregator, analyticsController)
        {
            WebcamProtectionButton = webcamProtectionButton;
            EmailScamCheckerButton = emailScamCheckerButton;
            _webcamProtectionOptions = webcamProtectionOptions;
            _mediator = mediator;
            HeaderModel = new NavigationScreenHeaderModel() { HeaderText = GetTranslation("Antivirus_ExtraTools_HeaderText") };
            // Both flags hold false until ScreenOpened runs, and AddTo ties their lifetime to
            // _compositeDisposable so that Dispose releases them.
            IsWebcamProtectionAvailable = new ReactivePropertySlim<bool>().AddTo(_compositeDisposable);
            IsEmailScamCheckerAvailable = new ReactivePropertySlim<bool>().AddTo(_compositeDisposable);
        }

        public EmailScamCheckerButtonViewModel EmailScamCheckerButton { get; }
        public WebcamProtectionButtonViewModel WebcamProtectionButton { get; }
        public IReactiveProperty<bool> IsEmailScamCheckerAvailable { get; }
        public IReactiveProperty<bool> IsWebcamProtectionAvailable { get; }

        public void Dispose()
        {
            _compositeDisposable.Dispose();
        }

        public NavigationScreenHeaderModel HeaderModel { get; }

        internal override async Task ScreenOpened()
        {
            // The query is sent again on every opening, so a change in availability shows the next
            // time the screen opens; the webcam flag is set only after the query completes.
            IsEmailScamCheckerAvailable.Value = await _mediator.Send(new IsEmailScamCheckerFeatureAvailableQuery());
            IsWebcamProtectionAvailable.Value = _webcamProtectionOptions.IsWebcamProtectionSupported;
        }
    }
}
