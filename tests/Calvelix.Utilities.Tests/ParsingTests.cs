using Calvelix.Utilities.Antivirus;
using Calvelix.Utilities.Comparers;
using Calvelix.Utilities.Parsing;
using Xunit;

namespace Calvelix.Utilities.Tests;

public class ParsingTests
{
    [Fact]
    public void Hardware_id_keeps_vendor_product_and_interface_sorted()
    {
        // Only VID, PID and MI are kept, sorted by name; the instance part after the second
        // backslash is dropped.
        Assert.Equal("MI_00&PID_0825&VID_046D", HardwareIdParser.Parse(@"USB\VID_046D&PID_0825&MI_00\6&2F0B&0&0000"));
    }

    [Fact]
    public void Version_condition_ignores_the_revision_of_the_app_version()
    {
        // An empty operator string gives equality; the comparer drops the revision, so 4.1.2
        // equals 4.1.2.9.
        var equals = StringToComparisonOperation.Convert("", new ShortenedVersionComparer());

        Assert.True(equals(new Version(4, 1, 2), new Version(4, 1, 2, 9)));
        Assert.False(equals(new Version(4, 1, 2), new Version(4, 1, 3, 0)));
    }
}
