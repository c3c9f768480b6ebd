/*
 * Webcam details reply holding only whether any webcam device exists.
 */
namespace Calvelix.AntivirusService.Contracts.Models.WebcamProtection;

public class WebcamDetails
{
    public bool HasWebcamDevices { get; set; }
}
