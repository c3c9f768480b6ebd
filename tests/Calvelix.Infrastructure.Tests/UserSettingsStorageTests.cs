using Calvelix.Domain.Feedback;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Settings;
using LiteDB;

namespace Calvelix.Infrastructure.Tests;

public class UserSettingsStorageTests
{
    [Fact]
    public async Task FeedbackEntryStoredWithoutAllowContactStillLoads()
    {
        // As an entry saved before AllowContact was stored: the field is missing from its document.
        using var database = new LiteDatabase(new MemoryStream());
        // The in-memory database is passed in, so the test edits the same documents the storage
        // wrote.
        var storage = new LiteDbUserSettingsStorage(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"), database, null);
        await storage.Save(new UserSettings
        {
            FeedbackEntries = new List<FeedbackEntry> { new(Guid.NewGuid(), "how-was-it", 60, null) },
        });
        var collection = database.GetCollection("UserSettings");
        // The test relies on the settings being kept as document 1 in the UserSettings collection.
        var document = collection.FindById(1);
        // Removing the field leaves the document as an older entry would be stored. Loading must
        // still succeed without it.
        document["FeedbackEntries"].AsArray[0].AsDocument.Remove(nameof(FeedbackEntry.AllowContact));
        collection.Update(document);

        var settings = await storage.GetUserSettings();

        Assert.Equal("how-was-it", Assert.Single(settings.FeedbackEntries).QuestionSlug);
    }
}
