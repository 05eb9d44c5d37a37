/*
 * Callback that receives a Result-derived value of type R through onResult.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : Result
	{
		void onResult(R result);
	}
}
