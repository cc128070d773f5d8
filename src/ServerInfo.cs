/*
 * Builds a machine fingerprint from WMI queries for the BIOS serial, the baseboard serial and the
 * MAC address of an IP-enabled network adapter. The constructor runs each query and passes the
 * result through HashString, so the properties hold SHA-256 digests rather than raw identifiers. A
 * failed query yields an empty string, which still hashes to a fixed value.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace PririTix;

/// <summary>
/// 用来获取硬件指纹
/// </summary>
public class ServerInfo
{
    public string Bios { get; set; }

    public string MotherBoard { get; set; }

    public string MacAddress { get; set; }

    public string UniqueId { get; set; }

    public ServerInfo()
    {
        Bios = HashString(GetBios());
        MotherBoard = HashString(GetMotherBoard());
        MacAddress = HashString(GetMacAddress());
        // A new random GUID is hashed on every construction, so UniqueId differs between instances
        // even on the same machine.
        UniqueId = HashString(Guid.NewGuid().ToString());
    }

    /// <summary>
    /// 获取Bios序列号
    /// </summary>
    private string GetBios ()
    {
        string result = "";
        try
        {
            var searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BIOS");
            foreach (ManagementObject mo in searcher.Get())
            {
                // If the query returns several rows, the last one overwrites the earlier ones.
                // With no rows, the result stays empty.
                result = (string) mo["SerialNumber"] ?? string.Empty;
            }

            return result;
        }
        catch
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// 获取主板序列号
    /// </summary>
    private string GetMotherBoard()
    {
        string result = ""; 
        try
        {
            var searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
            foreach (ManagementObject mo in searcher.Get())
            {
                result = (string) mo["SerialNumber"] ?? string.Empty;
            }
            
            return result;
        }
        catch
        {
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取MAC地址
    /// </summary>
    private string GetMacAddress()
    {
        string result = "";
        try
        {
            var searcher =
                new ManagementObjectSearcher("SELECT MACAddress,IPEnabled FROM Win32_NetworkAdapterConfiguration");
            foreach (ManagementObject mo in searcher.Get())
            {
                // Only adapters with IP enabled are considered, and the last matching adapter's
                // address wins.
                if ((bool) mo["IPEnabled"] == true)
                {
                    result = (string) mo["MACAddress"];
                }
            }
            return result;
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }

        return string.Empty;
    }

    /// <summary>
    /// 对硬件指纹进行Hash加密处理
    /// </summary>
    private string HashString(string input)
    {
        using (var sha256 = SHA256.Create())
        {
            // The 32-byte digest encodes to 44 Base64 characters ending in one '='. Swapping '+'
            // and '/' for URL-safe characters and trimming the padding leaves 43 characters.
            return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(input)))
                .Replace("+", "-")
                .Replace("/", "_")
                .TrimEnd('=');
        }
    }
}
