using Newtonsoft.Json;

/// <summary>
/// Deep copies of the game's models, through a JSON round trip that keeps each object's own type
/// and the references between objects (the models point back at their owners).
/// </summary>
public static class ObjectCopier
{
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.All,
        PreserveReferencesHandling = PreserveReferencesHandling.All
    };

    public static T Clone<T>(T source)
    {
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, settings), settings);
    }
}
