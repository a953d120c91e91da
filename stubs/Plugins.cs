// Stand-ins for the native plug-ins that are not here: the Google Mobile Ads event arguments, the
// SA singleton base, the Android social-sharing proxy and the crash reporter.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
	}
}

namespace SA.Common.Pattern
{
	/// <summary>Instance finds the object named after T, or creates it with the component.</summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T Instance
		{
			get
			{
				GameObject found = GameObject.Find(typeof(T).Name);
				return found ? found.GetComponent<T>() : new GameObject(typeof(T).Name).AddComponent<T>();
			}
		}
	}
}

namespace Reports
{
	public static class BreadCrumbsReport
	{
		public static void Log(string crumb)
		{
			Console.WriteLine("Crumb: " + crumb);
		}
	}

	public static class Reports
	{
		public static void ForceCrash()
		{
			throw new InvalidOperationException("Forced crash");
		}
	}
}

public enum InstagramPostResult
{
	RESULT_OK,
	NO_APPLICATION_INSTALLED,
	INTERNAL_EXCEPTION
}

/// <summary>The phone here has no Instagram app: the post fails, answered by SendMessage as the native side does.</summary>
public static class AN_SocialSharingProxy
{
	public static void InstagramPostImage(string encodedMedia, string message)
	{
		var media = new byte[encodedMedia.Length];
		bool isPng = Convert.TryFromBase64String(encodedMedia, media, out int length) && media.AsSpan(0, length).StartsWith(Texture2D.pngSignature);
		Console.WriteLine("Instagram: " + length + " bytes, no Instagram app");
		GameObject.Find("AndroidInstagramManager").SendMessage("OnPostFailed", isPng ? "1" : "2");
	}
}
