/*
 * Carries SPUser's JSON put and get requests to a Java wrapper object through Unity's Android
 * bridge, creating that object on first use and reusing it after.
 */
using UnityEngine;

namespace SponsorPay
{
	public class AndroidSPUser : SPUser
	{
		private AndroidJavaObject spUser;
		
		private AndroidJavaObject SPUserObject
		{
			get
			{
				if(spUser == null)
				{
					spUser = new AndroidJavaObject("com.sponsorpay.unity.SPUserWrapper");
				}
				return spUser;
			}
		}
		
		protected override void NativePut(string json)
		{
			SPUserObject.Call("put", json);
		}
		
		protected override string GetJsonMessage(string key)
		{
			return SPUserObject.Call<string>("get", key);
		}
	}
}
