// Stand-in for the advertising network: no ads here; it writes to the log that an advert was shown.
namespace Adverts
{
    public static class AdNetwork
    {
        public static void Show()
        {
            UnityEngine.Debug.Log("Advert shown");
        }
    }
}
