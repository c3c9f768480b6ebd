/*
 * Declares an empty positional-free record carrying no data, compared by type only.
 */
using System.Windows;

namespace Calvelix.Features.DynamicOnboarding.Models;

public record OnboardingDialogContext;
