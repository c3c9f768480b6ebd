/*
 * Offers a fixed list of well-known applications as split tunneling candidates and returns only
 * those whose executable exists on this machine. The file check runs on every call, so installs or
 * removals made since the previous call are reflected.
 */
namespace Calvelix.Infrastructure.Features.Bypasser
{
    using System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Linq;
    using Domain.Features.SplitTunneling;
    using Utilities;
    using Utilities.Environments;

    public class UserMostPopularApplications : IUserMostPopularApplications
    {
        /// <summary>
        /// Static initializers run in textual order, so this field must stay above Apps. If it were
        /// moved below, it would still be null when Apps is built and Path.Combine would throw.
        /// </summary>
        private static readonly string ProgramFiles = Environment.GetFolderPath(EnvironmentWrapper.GetApplicationSpecialFolder);

        private static readonly List<UserApplication> Apps = new()
        {
            new UserApplication("uTorrent", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"uTorrent\uTorrent.exe"), false),
            new UserApplication("Opera", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Programs\Opera\launcher.exe"), false),
            new UserApplication("Firefox", Path.Combine(@"C:\Program Files\Mozilla Firefox\firefox.exe"), false),
            new UserApplication("Chrome", Path.Combine(ProgramFiles, @"Google\Chrome\Application\chrome.exe"), false),
            new UserApplication("Internet Explorer", Path.Combine(ProgramFiles, @"Internet Explorer\iexplore.exe"), false),
            new UserApplication("Internet Explorer", Path.Combine(@"C:\Program Files\Internet Explorer\iexplore.exe"), false),
            new UserApplication("Steam", Path.Combine(ProgramFiles, @"Steam\Steam.exe"), false),
            new UserApplication("Battle.net", Path.Combine(ProgramFiles, @"Battle.net\Battle.net.exe"), false),
            new UserApplication("League of Legends", Path.Combine(@"C:\Riot Games\League of Legends\lol.launcher.exe"), false),
        };

        public List<UserApplication> GetMostPopularUserApplications()
        {
            // Internet Explorer is listed under two paths, so both entries are returned when both
            // files exist.
            return Apps.Where(app => File.Exists(app.ApplicationPath)).ToList();
        }
    }
}
