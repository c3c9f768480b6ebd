/*
 * Event data that carries an update result and an optional message, which stays null when the
 * one-argument constructor is used.
 */
using System;

namespace Dalrotia.SavapiNET
{
    public class UpdateFinishedEventArgs : EventArgs
    {
        public UpdateResult UpdateResult;
        public string Message;

        public UpdateFinishedEventArgs(UpdateResult updateResult)
        {
            this.UpdateResult = updateResult;
        }

        public UpdateFinishedEventArgs(UpdateResult updateResult, string Message)
            : this(updateResult)
        {
            this.Message = Message;
        }
    }
}
