/*
 * Checks ServerInfo against JSON documents that WMI_DATA points to, so each hardware query made
 * during construction is answered from that file. The expected constants are the values ServerInfo
 * reports for the serials and MAC used here. The tests cover repeat runs on the same hardware,
 * which row wins when several are returned, and the result for a failed query or a null serial.
 */
using System;
using System.IO;
using Xunit;

namespace PririTix.Tests;

/// <summary>
/// The jobs and rules of ServerInfo, each test with its own WMI_DATA file.
/// </summary>
public class ServerInfoTests
{
    private const string Bios = "QXVt60EQwXnyMIBuyz5otmXxaGJAw6xbKfakeEZ5GpQ";
    private const string MotherBoard = "opeXKhyc9zYqch3ZXfimXr8jMCfEBqAF9scvpRL8mAE";
    private const string Mac = "9XtrjS9oBuPYNFbfXqd2Imt8w_ujL5bUaKf1mrRnIYI";
    private const string Empty = "47DEQpj8HBSa-_TImW-5JCeuQeRkm5NMpJWZG3hSuFU";

    private static ServerInfo Create(string json)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, json);
        // The file is deleted in finally, so only queries made inside the constructor can read it,
        // and WMI_DATA is left pointing at a deleted path.
        Environment.SetEnvironmentVariable("WMI_DATA", path);
        try
        {
            return new ServerInfo();
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// The motherboard serial is fixed at MB-5678, so only BIOS rows and adapter rows vary between
    /// tests.
    /// </summary>
    private static string Machine(string bios, string adapters) =>
        $"{{\"Win32_BIOS\":[{bios}],\"Win32_BaseBoard\":[{{\"SerialNumber\":\"MB-5678\"}}],"
        + $"\"Win32_NetworkAdapterConfiguration\":[{adapters}]}}";

    [Fact]
    public void HashesTheHardwareAndAFreshIdPerInstance()
    {
        var json = Machine("{\"SerialNumber\":\"BIOS-1234\"}",
            "{\"MACAddress\":\"00:1A:2B:3C:4D:5E\",\"IPEnabled\":true}");
        var first = Create(json);
        var second = Create(json);
        Assert.Equal((Bios, MotherBoard, Mac), (first.Bios, first.MotherBoard, first.MacAddress));
        Assert.Equal((Bios, MotherBoard, Mac), (second.Bios, second.MotherBoard, second.MacAddress));
        // The hardware values match, yet the IDs differ, so UniqueId is not derived only from
        // them.
        Assert.NotEqual(first.UniqueId, second.UniqueId);
    }

    [Fact]
    public void KeepsTheLastRowAndTheLastIpEnabledAdapter()
    {
        var info = Create(Machine("{\"SerialNumber\":\"OLD\"},{\"SerialNumber\":\"BIOS-1234\"}",
            "{\"MACAddress\":\"AA\",\"IPEnabled\":true},{\"MACAddress\":\"00:1A:2B:3C:4D:5E\",\"IPEnabled\":true},"
            + "{\"MACAddress\":\"BB\",\"IPEnabled\":false}"));
        // OLD comes first, and BB is last but has IPEnabled false, so the expected values show
        // that the last row wins and disabled adapters are skipped.
        Assert.Equal((Bios, Mac), (info.Bios, info.MacAddress));
    }

    [Fact]
    public void AFailedQueryOrANullSerialHashesTheEmptyString()
    {
        // An empty object has no classes, so every query throws, and all three values still come
        // out as Empty.
        var info = Create("{}");
        Assert.Equal((Empty, Empty, Empty), (info.Bios, info.MotherBoard, info.MacAddress));
        Assert.Equal(Empty, Create(Machine("{\"SerialNumber\":null}", "")).Bios);
    }
}
