/*
 * Prints the four identity values that one ServerInfo instance reports, one per console line.
 */
#:project ../src/ServerInfo.csproj
using PririTix;

var info = new ServerInfo();
Console.WriteLine($"Bios: {info.Bios}");
Console.WriteLine($"MotherBoard: {info.MotherBoard}");
Console.WriteLine($"MacAddress: {info.MacAddress}");
Console.WriteLine($"UniqueId: {info.UniqueId}");
