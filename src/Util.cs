using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = System.Random;

public class Util {
	public static readonly object syncLock = new object();
	public static readonly Random rand = new Random();

	public static IEnumerator DownloadTxt<T>( string url, Action<T> successCallback, Action<string> faildCallback )
	{
		WWW www = new WWW( url );
		while( !www.isDone )
		{
			yield return null;
		}
		if( string.IsNullOrEmpty(www.error) )
		{
			try {
				var jsonObj = JsonFx.Json.JsonReader.Deserialize<T>(www.text);
				if(successCallback != null)
				{
					successCallback.Invoke(jsonObj);
				}
			}
			catch (Exception e) {
				
				if(faildCallback != null)
				{
					faildCallback.Invoke(e.Message);
				}
			}
		}
		else
		{
			if(faildCallback != null)
			{
				faildCallback.Invoke(www.error);
			}
		}
	}

	public static void ShowIndicator()
	{
		#if (UNITY_ANDROID || UNITY_IOS)

		Handheld.StartActivityIndicator ();
		#endif
	}

	public static IEnumerator IDelayForSecond(float second, Action callback)
	{	
		yield return new WaitForSeconds(second);
		if(callback != null)
		{
			callback.Invoke();
		}

		yield return null;
	}

	public static IEnumerator IDelayForSecond(float second, Action<GameObject[], int> callback)
	{	
		yield return new WaitForSeconds(second);
		if(callback != null)
		{
		}

		yield return null;
	}

	public static int RandomSyncLockInt( int min, int max )
	{
		lock( syncLock )
		{ // synchronize
			return rand.Next(min, max+1);
		}
	}

	public static int RandomSyncLockData( int[] datas )
	{
		lock( syncLock )
		{ // synchronize
			return datas[rand.Next(0, datas.Length)];
		}
	}

	public static float RandomSyncLockFloat( float min, float max )
	{
		lock( syncLock )
		{ // synchronize
			int minInt = Mathf.CeilToInt(min);
			int maxInt = Mathf.CeilToInt(max);
			return rand.Next(minInt, maxInt) + rand.Next(0, 100) * 0.01f;
		}
	}

	public static void SpinUpNumber( Vector3 atPos, string text, float duration )
	{
		SpinNumber sn = TrashMan.spawn("SpinNumber", atPos).GetComponent<SpinNumber>();
		sn.SpinUp(text, duration);
	}

	public static void SpinUpNumber( string text, float size, Color color, Vector3 atPos, float duration )
	{
		SpinNumber sn = TrashMan.spawn("SpinNumber", atPos).GetComponent<SpinNumber>();
		sn.SpinUp(text, size, color, duration);
	}

	public static void SpinUpText( Vector3 atPos, string text, float duration = 1f )
	{
		SpinNumber sn = TrashMan.spawn("SpinText", atPos).GetComponent<SpinNumber>();
		sn.SpinUp(text, duration);
	}

	public static void SpinUpText( string text, float size, Color color, Vector3 atPos, float duration )
	{
		SpinNumber sn = TrashMan.spawn("SpinText", atPos).GetComponent<SpinNumber>();
		sn.SpinUp(text, size, color, duration);
	}

	public static string TryGetDictString( Dictionary<string, object> dict, string key ) {
		object val = null;
		dict.TryGetValue( key, out val );
		if( null != val )
			return val.ToString( );
		return string.Empty;
	}

	public static float TryGetDictFloat( Dictionary<string, object> dict, string key ) {
		object val = null;
		dict.TryGetValue( key, out val );
		float ret = 0;
		if( null!= val )
			float.TryParse( val.ToString( ), out ret );
		return ret;
	}

	public static float[] TryGetDictFloats( Dictionary<string, object> dict, string key ) {
		object val = null;
		dict.TryGetValue( key, out val );
		float[] ret = null;
		if( null!= val )
		{
			var objs = val as System.Collections.IEnumerable;
			if( null != objs )
			{
				int len = 0;
				foreach (var obj in objs) {
					++len;
				}
				ret = new float[ len ];
				len = 0;
				foreach (var obj in objs) {
					ret[len] = float.Parse( obj.ToString( ) );
					++len;
				}
			}
		}
		return ret;
	}

	public static int TryGetDictInt( Dictionary<string, object> dict, string key ) {
		object val = null;
		dict.TryGetValue( key, out val );
		int ret = 0;
		if( null!= val )
			int.TryParse( val.ToString( ), out ret );
		return ret;
	}

	public static Dictionary<string, object> TryGetDictByDict(Dictionary<string, object> topUser, string key)
	{
		return topUser[key] as Dictionary<string , object>;
	}
}
