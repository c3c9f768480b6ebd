/*
 * Holds a fixed list of well-known applications with likely install paths and returns the entries
 * whose executable exists on this machine. The paths are built once, when the type is first used,
 * from per-user data folders, a Program Files folder chosen by EnvironmentWrapper, or absolute
 * paths. Internet Explorer appears twice with different paths, so both entries come back when both
 * files exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Features.SplitTunneling
{
    public class UserMostPopularApplications : IUserMostPopularApplications
    {
        /// <summary>
        /// Must stay declared above Apps. Static fields initialize in textual order, so if it were
        /// moved below, it would still be null when the Chrome, Internet Explorer, Steam and
        /// Battle.net paths are combined.
        /// </summary>
        private static readonly string ProgramFiles = Environment.GetFolderPath(EnvironmentWrapper.GetProgramFilesFolderBasedOnOperationSystem());

        private static readonly List<UserApplication> Apps = new List<UserApplication>
        {
            new UserApplication("uTorrent", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "uTorrent\\uTorrent.exe"), false),
            new UserApplication("Opera", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs\\Opera\\launcher.exe"), false),
            new UserApplication("Firefox",@"C:\Program Files\Mozilla Firefox\firefox.exe", false),
            new UserApplication("Chrome", Path.Combine(ProgramFiles, "Google\\Chrome\\Application\\chrome.exe"), false),
            new UserApplication("Internet Explorer", Path.Combine(ProgramFiles, "Internet Explorer\\iexplore.exe"), false),
            new UserApplication("Internet Explorer", @"C:\Program Files\Internet Explorer\iexplore.exe", false),
            new UserApplication("Steam", Path.Combine(ProgramFiles, "Steam\\Steam.exe"), false),
            new UserApplication("Battle.net",Path.Combine(ProgramFiles, "Battle.net\\Battle.net.exe"), false),
            new UserApplication("League of Legends", @"C:\Riot Games\League of Legends\lol.launcher.exe", false),
        };
        
        /// <summary>
        /// Checks the disk on every call, so installs and removals since the last call show up.
        /// Entries keep the list order, and each call returns a new list.
        /// </summary>
        public List<UserApplication> GetMostPopularUserApplications()
        {
            return Apps.Where(a => File.Exists(a.ApplicationPath)).ToList();
        }
    }
}
