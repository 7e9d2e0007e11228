// Stand-in for the Android play-services binding's Com.Google.Android.Gms.Common.Api.Status, named by src's Result.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
