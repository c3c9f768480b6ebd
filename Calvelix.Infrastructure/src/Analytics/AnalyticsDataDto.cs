/*
 * Holds one analytics record: a numeric id plus string key-value pairs.
 */
using System.Collections.Generic;

namespace Calvelix.Infrastructure.Analytics;

public class AnalyticsDataDto
{
    public int Id { get; set; }
    public Dictionary<string, string> Data { get; set; }
}
