using System;
using System.Threading.Tasks;
using Calvelix.Application.Languages;

namespace Calvelix.Common.NavigationScreens.Models;

/// <summary>
/// The buttons a navigation screen shows below its content, each a text and what it does; an
/// action that is not set has no button.
/// </summary>
public record NavigationScreenFooterModel
{
    public (ITranslation Text, Func<Task> Action)? PrimaryAction { get; init; }

    public (ITranslation Text, Func<Task> Action)? SecondaryAction { get; init; }

    public (ITranslation Text, Func<Task> Action)? TertiaryAction { get; init; }
}
