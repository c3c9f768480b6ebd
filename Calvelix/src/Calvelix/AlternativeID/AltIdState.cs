/*
 * Four states: ready, or warnings on the persona, the number, or both.
 */
namespace Calvelix.AlternativeID;

public enum AltIdState
{
	Ready,
	PersonaHasWarnings,
	NumberHasWarnings,
	PersonaAndNumberHasWarnings
}
