/*
 * Loads typed data from TextAssets under the Resources "Data" folder and caches each result by the
 * path given to Load. One shared instance comes from Instance. Load checks the cache first. On a
 * miss it reads the asset, deserializes it as JSON or BSON according to fileFormat, unloads the
 * asset and caches a non-null result. PreLoad fills the cache from an asset the caller supplies,
 * overwriting any entry already stored under that path.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Bson;

public class DataManager
{
    public const string BaseDirectory = "Data";
    /// <summary>
    /// Defaults to Json, the enum's first member. It is read at each Deserialize, so changing it
    /// affects only later loads, not data already cached.
    /// </summary>
    public FileFormat fileFormat;
    public enum FileFormat
    {
        Json,
        Bson,
        Binary,
    }
    /// <summary>
    /// Used only on the JSON path; the BSON path builds a plain JsonSerializer without it.
    /// </summary>
    StringEnumConverter stringEnumConverter = new StringEnumConverter();
    /// <summary>
    /// One entry per path, whatever type was asked for.
    /// </summary>
    Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

    public DataManager()
    {

    }

    /// <summary>
    /// The explicit static constructor means the instance is created on the first read of Instance,
    /// and only once.
    /// </summary>
    private class Nested
    {
        internal static readonly DataManager instance;
        static Nested()
        {
            instance = new DataManager();
        }
    }

    public static DataManager Instance
    {
        get
        {
            return Nested.instance;
        }
    }

    public object Load(string path, System.Type type)
    {
        if (dataDictionary.ContainsKey(path))
        {
            var cachedData = dataDictionary[path];
            var loadedType = cachedData.GetType();
            // Exact type match: an object cached as Weapon and requested as Item returns null,
            // even though Weapon derives from Item.
            if (loadedType != type)
            {
                Debug.LogErrorFormat("Type not match, loaded={0}, expected={1}", cachedData.GetType(), type);
                return null;
            }
            return cachedData;
        }

        // A failed load gives null and is not cached, so the next Load of that path tries again.
        object newData = LoadData(path, type);
        if (newData != null)
            dataDictionary.Add(path, newData);
        return newData;
    }

    public T Load<T>(string path)
    {
        // For a reference type a failed load casts to null; for a value type, unboxing that null
        // throws.
        return (T)Load(path, typeof(T));
    }

    private object LoadData(string path, System.Type type)
    {
        return LoadFromResources(path, type);
    }

    private object LoadFromResources(string path, System.Type type)
    {
        // For example, path "items" becomes "Data/items", the Resources-relative name without a
        // file extension.
        var filePath = string.Format("{0}/{1}", BaseDirectory, path);
        var asset = Resources.Load<TextAsset>(filePath);
        if (asset == null)
        {
            Debug.LogErrorFormat("File {0} is not found.", filePath);
            return null;
        }
        object value = Deserialize(asset, type);
        // Only the deserialized object is kept, so the source TextAsset is released at once.
        Resources.UnloadAsset(asset);
        return value;
    }

    public void PreLoad(string path, System.Type type, TextAsset asset)
    {
        object value = Deserialize(asset, type);
        if(dataDictionary.ContainsKey(path))
        {
            Debug.LogWarningFormat("Replace data {0}", path);
        }
        dataDictionary[path] = value;
    }

    private object Deserialize(TextAsset asset, System.Type type)
    {
        object value = null;
        if (fileFormat == FileFormat.Json)
        {
            string text = asset.text;
            value = JsonConvert.DeserializeObject(text, type, stringEnumConverter);
        }
        else if (fileFormat == FileFormat.Bson)
        {
            // BSON is read from the asset's raw bytes rather than its text.
            using (MemoryStream ms = new MemoryStream(asset.bytes))
            {
                using (BsonReader reader = new BsonReader(ms))
                {
                    JsonSerializer jsonSerializer = new JsonSerializer();
                    value = jsonSerializer.Deserialize(reader, type);
                }
            }
        }
        else
        {
            throw new ApplicationException("Unsupported FileFormat");
        }
        return value;
    }
}
