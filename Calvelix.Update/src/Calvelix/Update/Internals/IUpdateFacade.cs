using System;
using System.Threading.Tasks;
using Calvelix.Update.Internals.Utility;

namespace Calvelix.Update.Internals
{
    public interface IUpdateFacade
    {
        Task<Option<Update>> GetUpdate(string updateChannel, Version userVersion, int userUpdateLevel, bool isArm64);

        /// <summary>
        /// Returns None when the setup fails validation, while download errors surface as
        /// exceptions.
        /// </summary>
        Task<Option<string>> GetSetupFile(string updateChannel, Version userVersion, Update update, bool isArm64);
    }
}
