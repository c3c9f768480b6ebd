/*
 * Builds the screen shown when the antivirus engine needs repair. It offers a two-paragraph
 * description, computed once in the constructor, and a command that asks MediatR to start the
 * repair by sending a StartRepairCommand.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Setup.Commands;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using MediatR;
using Caliburn.Micro;

namespace TelleRen.Setup.ViewModels;

public class AntivirusRepairRequiredViewModel : AppScreen
{
    private readonly IMediator _mediator;

    public AntivirusRepairRequiredViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IMediator mediator) : base(eventAggregator, analyticsController)
    {
        _mediator = mediator;

        EngineRepairRequiredDescription = GetFormattedEngineRepairRequiredDescription();
        // AsyncRelayCommand by default reports that it cannot execute while a previous StartRepair
        // is still running, so repeated clicks do not send overlapping repair requests.
        RepairAntivirusEngineCommand = new AsyncRelayCommand(StartRepair);
    }

    public string EngineRepairRequiredDescription { get; }
    public IAsyncRelayCommand RepairAntivirusEngineCommand { get; }

    private async Task StartRepair()
    {
        await _mediator.Send(new StartRepairCommand());
    }

    private static string GetFormattedEngineRepairRequiredDescription()
    {
        // The two NewLines leave one blank line between the two resource paragraphs, rather than
        // just breaking the line.
        return Texts.Antivirus_Setup_RepairRequiredScreen_Description1 + Environment.NewLine + Environment.NewLine +
               Texts.Antivirus_Setup_RepairRequiredScreen_Description2;
    }
}
