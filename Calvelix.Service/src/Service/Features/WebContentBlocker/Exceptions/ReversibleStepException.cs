/*
 * Exception type that only passes its message on to the base Exception.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Exceptions;

public class ReversibleStepException(string message) : Exception(message);
