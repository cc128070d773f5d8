// Stand-in for WMI, which this machine lacks: answers queries from the JSON file named by WMI_DATA.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace System.Management;

/// <summary>
/// Answers "SELECT p1,p2 FROM Class" from the WMI_DATA file.
/// </summary>
public class ManagementObjectSearcher
{
    private readonly string query;

    public ManagementObjectSearcher(string query)
    {
        this.query = query;
    }

    /// <summary>
    /// Every instance of the class, in file order, with the selected properties.
    /// </summary>
    public IEnumerable<ManagementObject> Get()
    {
        var match = Regex.Match(query, @"^SELECT (.+) FROM (\w+)$", RegexOptions.IgnoreCase);
        var names = match.Groups[1].Value.Split(',').Select(name => name.Trim()).ToArray();
        using var data = JsonDocument.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("WMI_DATA")));
        return data.RootElement.GetProperty(match.Groups[2].Value).EnumerateArray()
            .Select(row => new ManagementObject(names.ToDictionary(name => name, name => Read(row.GetProperty(name)))))
            .ToList();
    }

    private static object Read(JsonElement value) => value.ValueKind switch
    {
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        JsonValueKind.Null => null,
        _ => value.GetString()
    };
}

/// <summary>
/// One instance: its selected properties by name.
/// </summary>
public class ManagementObject
{
    private readonly Dictionary<string, object> properties;

    public ManagementObject(Dictionary<string, object> properties)
    {
        this.properties = properties;
    }

    public object this[string name] => properties[name];
}
