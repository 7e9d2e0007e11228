namespace Com.Google.Android.Gms.Common.Api
{
	/// <summary>
	/// R is constrained to Result, so onResult can always call getStatus.
	/// </summary>
	public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result
	{

		void onResult(R result);
	}

}
