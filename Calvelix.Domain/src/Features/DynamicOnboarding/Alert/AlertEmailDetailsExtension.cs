/*
 * Finds the first alert email entry with a given address and any of several statuses, reporting
 * success and returning the match.
 */
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.Features.DynamicOnboarding.Enums;

namespace Calvelix.Domain.Features.DynamicOnboarding.Alert;

public static class AlertEmailDetailsExtension
{
    public static
        bool DoesEmailWithStatusExist(this List<AlertEmailDetails> emailList,
            IEnumerable<AlertEmailStatus> statuses, string email,
            out AlertEmailDetails existingEmailDetails)
    {
        // Email match is case-sensitive; an empty statuses sequence matches nothing, leaving the
        // out value null.
        existingEmailDetails = emailList.FirstOrDefault(e =>
            e.Email == email && statuses.Any(s => e.Status == s));
        return existingEmailDetails != null;
    }
}
