/*
 * Three protection states; Neutral is the enum's zero value and therefore the default.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionStatus.Modules;

public enum ProtectionState
{
	Neutral,
	
	Safe,
	
	Unsafe,
}
