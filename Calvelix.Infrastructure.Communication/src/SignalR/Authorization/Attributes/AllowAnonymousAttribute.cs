/*
 * Declares an empty attribute with no members or usage restrictions.
 */
using System;

namespace Calvelix.Infrastructure.Communication.SignalR.Authorization.Attributes
{
    public class AllowAnonymousAttribute : Attribute
    {
    }
}
