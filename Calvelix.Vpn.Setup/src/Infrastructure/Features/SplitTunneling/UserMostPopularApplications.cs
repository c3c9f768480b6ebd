/*
 * Offers a fixed list of common applications for split tunneling, keeping only those whose
 * executable exists on this machine. The list is built once per process from known install
 * locations. Some paths are relative to the current user's or Program Files folders, and some are
 * fixed absolute paths.
 */
using Calvelix.Domain.Features.SplitTunneling;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Calvelix.Infrastructure.Features.SplitTunneling
{
    public class UserMostPopularApplications : IUserMostPopularApplications
    {
        /// <summary>
        /// Resolved once when the class is first used, then shared by several entries below.
        /// </summary>
        private static readonly string ProgramFilesX86FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

        /// <summary>
        /// Display names can repeat: the two Discord entries point at different paths, so both are
        /// returned if both exist. Path.Combine with a single-element array returns that path
        /// unchanged.
        /// </summary>
        private static readonly List<UserApplication> MostPopularApplications = new List<UserApplication>()
        {
            new UserApplication("Chrome", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Google\\Chrome\\Application\\chrome.exe"), false),
            new UserApplication("Firefox", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mozilla Firefox\\firefox.exe"), false),
            new UserApplication("Microsoft Excel", Path.Combine(new []{"C:\\Program Files (x86)\\Microsoft Office\\root\\Office16\\EXCEL.EXE"}), false),
            new UserApplication("Steam",Path.Combine(ProgramFilesX86FolderPath, "Steam\\steam.exe"), false),
            new UserApplication("Discord",Path.Combine(ProgramFilesX86FolderPath, "Discord\\Update.exe"), false),
            new UserApplication("Discord",Path.Combine(new []{"C:\\Users\\User\\AppData\\Local\\Discord\\Update.exe"}), false),
            new UserApplication("Firefox Developer Edition",Path.Combine(ProgramFilesX86FolderPath, "Mozilla Firefox\\firefox.exe"), false),
            new UserApplication("Microsoft Teams",Path.Combine(ProgramFilesX86FolderPath, "Microsoft\\Teams\\current\\Teams.exe"), false),
            new UserApplication("Command Prompt",Path.Combine(new []{"C:\\Windows\\System32\\cmd.exe"}), false)
        };

        public List<UserApplication> GetMostPopularUserApplications()
        {
            // File.Exists runs on every call, so the result reflects current installs. It returns
            // false rather than throwing for a missing or invalid path, and the result is an empty
            // list when nothing is found.
            return MostPopularApplications.Where(zz => File.Exists(zz.ApplicationPath)).ToList();
        }
    }
}
