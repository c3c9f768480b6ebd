/*
 * Reports whether Internet Explorer 11 or later is present by reading the file version of
 * mshtml.dll in the Windows system folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Calvelix.Application;

public static class InternetExplorerHelper
{
    public static bool IsIe11OrLaterInstalled()
    {
        var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mshtml.dll");

        try
        {
            var info = FileVersionInfo.GetVersionInfo(filePath);
            // Only the major part is compared, so version 11.0.x gives true and 9.0.x gives false.
            return info.FileMajorPart >= 11;
        }
        catch (FileNotFoundException)
        {
            // A missing file counts as not installed; other exceptions propagate.
            return false;
        }
    }
}
