using Adverts;

/// <summary>
/// Shows adverts in the free edition, through the ad network.
/// </summary>
public class ADService : Singleton<ADService>, IService, IADService
{
    public void show()
    {
        AdNetwork.Show();
    }
}
