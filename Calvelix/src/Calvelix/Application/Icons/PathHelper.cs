/*
 * Checks file paths in two ways: one test marks images by their extension, and the other splits a
 * file name so its last three characters stay with the extension.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Calvelix.Application.Icons;

public static class PathHelper
{
    /// <summary>
    /// The set is case-insensitive, so ".png" and ".PNG" both match; entries keep the leading dot
    /// that Path.GetExtension returns.
    /// </summary>
    private static readonly HashSet<string> _imageExtensions = new(StringComparer.InvariantCultureIgnoreCase) { ".JPG", ".JPEG", ".JPE", ".BMP", ".GIF", ".PNG" };
    
    public static bool IsImage(string path)
    {
        string extention = Path.GetExtension(path);
        return _imageExtensions.Contains(extention);
    }
    
    public static (string firstPart, string secondPart) SplitFileName(string fullPath)
    {
        if (string.IsNullOrWhiteSpace(fullPath)) return (string.Empty, string.Empty);
        
        var fileName = Path.GetFileNameWithoutExtension(fullPath);
        var extension = Path.GetExtension(fullPath);

        // The split point is clamped at zero for names under three characters: "invoice_final.pdf"
        // gives ("invoice_fi", "nal.pdf") and "ab.png" gives ("", "ab.png").
        var splittPos = Math.Max(fileName.Length - 3, 0);
        
        var firstPart = fileName[..splittPos];
        var significantPart = fileName[splittPos..];

        return (firstPart, significantPart + extension);
    }
}
