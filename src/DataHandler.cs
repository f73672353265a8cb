using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Saves and reads the users, their channels, favourites and guide in the data folder, each a
/// dictionary keyed by username + server url. A missing file reads as an empty dictionary. Objects
/// shared inside one saved dictionary stay shared when read back.
/// </summary>
public static class DataHandler
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

    static Dictionary<string, T> Read<T>(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (!File.Exists(path))
        {
            return new Dictionary<string, T>();
        }
        return JsonSerializer.Deserialize<Dictionary<string, T>>(File.ReadAllText(path), options);
    }

    static void Write<T>(string fileName, Dictionary<string, T> data)
    {
        File.WriteAllText(Application.persistentDataPath + "/" + fileName, JsonSerializer.Serialize(data, options));
    }

    public static Dictionary<string, USERDATA> GetUsersdata()
    {
        return Read<USERDATA>("USERDATA.bin");
    }

    public static void SaveUsersdata(Dictionary<string, USERDATA> data)
    {
        Write("USERDATA.bin", data);
    }

    public static Dictionary<string, ServerAPIDATA> GetChannelInfo()
    {
        return Read<ServerAPIDATA>("USERCHANNELDATA.bin");
    }

    public static ServerAPIDATA GetChannelInfo(string key)
    {
        return GetChannelInfo().GetValueOrDefault(key);
    }

    public static void SaveUsers_ChannelInfo(Dictionary<string, ServerAPIDATA> data)
    {
        Write("USERCHANNELDATA.bin", data);
    }

    public static Dictionary<string, FAVDATA> GetFavInfo()
    {
        return Read<FAVDATA>("FAVDATA.bin");
    }

    public static FAVDATA GetFavData(string key)
    {
        return GetFavInfo().GetValueOrDefault(key);
    }

    public static void SaveFav(Dictionary<string, FAVDATA> data)
    {
        Write("FAVDATA.bin", data);
    }

    public static Dictionary<string, EPGDATA> GetEpgInfo()
    {
        return Read<EPGDATA>("EPGDATA.bin");
    }

    public static EPGDATA GetEpgData(string key)
    {
        return GetEpgInfo().GetValueOrDefault(key);
    }

    public static void SaveEPG(Dictionary<string, EPGDATA> data)
    {
        Write("EPGDATA.bin", data);
    }
}
