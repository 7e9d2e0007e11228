/// <summary>
/// The Google Play service, as ServiceFactory registers it. Nothing is called through it.
/// </summary>
public interface IGooglePlayService : IService
{
}
