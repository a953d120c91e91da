/*
 * Sends a Texture2D to Instagram through AN_SocialSharingProxy as base64-encoded PNG text with an
 * optional caption, and reports the outcome by raising OnPostingCompleteAction from the private
 * OnPostSuccess and OnPostFailed callbacks.
 */
using System;
using UnityEngine;
using SA.Common.Pattern;



public class AndroidInstagramManager : Singleton<AndroidInstagramManager> {

	/// <summary>
	/// Starts with an empty delegate, so raising it with no subscribers does not throw.
	/// </summary>
	public static event Action<InstagramPostResult> OnPostingCompleteAction = delegate {};

	private static Action<InstagramPostResult> postingCallback;
	// --------------------------------------
	// PUBLIC METHODS
	// --------------------------------------
	public void Share(Texture2D texture) {
		this.Share (texture, string.Empty);
	}

	/// <summary>
	/// Share the specified texture and message.
	/// </summary>
	/// <param name="texture">Texture.</param>
	/// <param name="message">Message.</param>
	public void Share(Texture2D texture,string message) {

		// EncodeToPNG needs a texture readable from script.
		byte[] pngBytes = texture.EncodeToPNG();
		string base64Image = System.Convert.ToBase64String(pngBytes); 
		AN_SocialSharingProxy.InstagramPostImage (base64Image, message);
	}


	// --------------------------------------
	// CALLBACKS
	// --------------------------------------
	private void OnPostSuccess() {
		OnPostingCompleteAction(InstagramPostResult.RESULT_OK);
	}

	private void OnPostFailed(string data) {
		// Non-numeric data makes ToInt32 throw, so no event is raised.
		int code = System.Convert.ToInt32(data);
		// Also the result for any code other than 1 or 2, so "7" yields NO_APPLICATION_INSTALLED.
		InstagramPostResult result = InstagramPostResult.NO_APPLICATION_INSTALLED; 

		switch(code) {
			case 1:
				result = InstagramPostResult.NO_APPLICATION_INSTALLED;
				break;
			case 2:
				result = InstagramPostResult.INTERNAL_EXCEPTION;
				break;
		}

		OnPostingCompleteAction(result);
	}
}
