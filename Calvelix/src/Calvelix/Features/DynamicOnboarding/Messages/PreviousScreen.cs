/*
 * Empty class rather than a record, so instances compare by reference, not by value.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public class PreviousScreen;
