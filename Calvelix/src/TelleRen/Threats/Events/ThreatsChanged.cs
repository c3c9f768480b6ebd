/*
 * Data-free record whose type alone carries meaning as a signal.
 */
namespace TelleRen.Threats.Events;

public record ThreatsChanged;
