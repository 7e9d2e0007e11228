/*
 * Loads JSON game data, either from Unity Resources under Content/ or from an absolute file path,
 * and deserialises it with Newtonsoft.Json. Awake fills the text, value-settings and warning
 * tables that other services read, such as the skill evolution fractions used by squad
 * calculations.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class StaticDataService : Singleton<StaticDataService>, IService, IStaticDataService
{
    public Dictionary<string, string> content { get; set; }

    public Dictionary<string, string> stringReplacements { get; set; }

    public Dictionary<string, float> values { get; set; }

    public List<Warning> warnings { get; set; }

    private void Awake()
    {
        content = this.getStaticDataObject<Dictionary<string, string>>("other");
        values = this.getStaticDataObject<Dictionary<string, float>>("valueSettings");
        warnings = this.getStaticDataObject<List<Warning>>("warnings");
    }

    public List<T> getStaticData<T>(string filename, bool absoluteFilePath = false)
    {
        Debug.Log("Loading " + filename);

        // TypeNameHandling.All makes the serializer honour $type entries in the JSON, so elements
        // can deserialise into the concrete types named there.
        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };

        // A resource name is resolved as Content/<name> without extension, while with
        // absoluteFilePath the name is read from disk as given.
        return JsonConvert.DeserializeObject<List<T>>(absoluteFilePath ?
            System.IO.File.ReadAllText(filename) :
            Resources.Load<TextAsset>(string.Format("Content/{0}", filename)).text,
            settings);
    }

    /// <summary>
    /// Same loading as getStaticData, but for a single object of any shape, such as the
    /// dictionaries and list filled in Awake.
    /// </summary>
    public T getStaticDataObject<T>(string filename, bool absoluteFilePath = false)
    {
        Debug.Log("Loading " + filename);

        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };

        return JsonConvert.DeserializeObject<T>(absoluteFilePath ?
            System.IO.File.ReadAllText(filename) :
            Resources.Load<TextAsset>(string.Format("Content/{0}", filename)).text,
            settings);
    }
}
