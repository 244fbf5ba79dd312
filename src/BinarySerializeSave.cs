/*
 * Saves an object as JSON text to a file and reads it back as a given class type, with one shared
 * set of Json.NET settings for both directions.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class BinarySerializeSave
{
    /// <summary>
    /// No type names are written or read, and classes marked Serializable are mapped by their
    /// fields rather than their properties.
    /// </summary>
    private static readonly JsonSerializerSettings serializerSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.None,
        ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false }
    };

    public static void Save<T>(T saveClass, string saveLocation)
    {
        // FileMode.Create replaces any existing file at the path.
        var fileStream = new FileStream(saveLocation, FileMode.Create, FileAccess.Write, FileShare.None);
        var writer = new StreamWriter(fileStream);

        try
        {
            writer.Write(JsonConvert.SerializeObject(saveClass, serializerSettings));
        }
        finally
        {
            writer.Close();
        }
    }

    public static T Load<T>(string saveLocation) where T: class
    {
        if (File.Exists(saveLocation))
        {
            var fileStream = new FileStream(saveLocation, FileMode.Open);
            var reader = new StreamReader(fileStream);

            T save;
            try
            {
                save = JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), serializerSettings);
            }
            finally
            {
                reader.Close();
            }

            // A missing file returns null without logging, while JSON that deserializes to null is
            // logged before null is returned.
            if (save != null)
            {
                return save;
            }

            Debug.LogError("LOAD FAIL");
        }
        return null;
    }
}
