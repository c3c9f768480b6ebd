/*
 * Declares a data-less record whose type alone acts as a signal.
 */
namespace TelleRen.Home.Events;

public record ShowAntivirusHomeAvRedesign;
