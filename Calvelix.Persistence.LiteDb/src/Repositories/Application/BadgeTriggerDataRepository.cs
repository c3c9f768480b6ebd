/*
 * Keeps one enabled flag per badge trigger, keyed by the trigger Guid stored as a string; the
 * empty Guid is ignored, giving null on read and no write.
 */
using LiteDB;
using Calvelix.Persistence.Contracts.Application;


namespace Calvelix.Persistence.LiteDb.Repositories.Application;

public class BadgeTriggerDataRepository(ILiteDatabase database) : RepositoryBase<BadgeTriggerData>(database, BadgeTriggerDataCollection),
    IBadgeTriggerDataRepository
{
    private const string BadgeTriggerDataCollection = "BadgeTriggerData";

    public async Task<bool?> GetIsBadgeTriggerEnabled(Guid triggerId)
    {
        if (triggerId == Guid.Empty)
        {
            return null;
        }

        var triggerIdString = triggerId.ToString();

        // Null when no document matches, so callers can tell an unset trigger from a disabled one.
        return await Query(collection => collection.FindOne(x => 
            x.TriggerId == triggerIdString)?.IsEnabled);
    }

    public async Task SetBadgeTriggerStatus(Guid triggerId, bool isEnabled)
    {
        if (triggerId == Guid.Empty)
        {
            return;
        }

        var triggerIdString = triggerId.ToString();
        
        await Execute(collection =>
        {
            var data = collection.FindOne(
                x => x.TriggerId == triggerIdString);
            
            if (data != null)
            {
                // The copy keeps the found document's Id, which Update uses to replace that
                // document.
                var dataWithValue = data with { IsEnabled = isEnabled };
                collection.Update(dataWithValue);
            }
            else
            {
                // The first write for a trigger creates its document with the string id and the
                // requested flag.
                var newData = new BadgeTriggerData
                {
                    TriggerId = triggerIdString,
                    IsEnabled = isEnabled
                };
            
                collection.Insert(newData);
            }
        });
    }
}
