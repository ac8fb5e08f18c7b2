/*
 * Draws an immediate-mode debug panel showing the wrapper's current user and the raw Facebook
 * access token. Its Init, Login and Logout buttons call SocialWrapper with no callbacks. Button
 * sizes come from the two public fields, and OnGUI redraws everything on each GUI event.
 */
using UnityEngine;

namespace UserData
{
	public class SocialDebugger : MonoBehaviour
	{
		public float buttonWidth = 300f;
		public float buttonHeight = 60f;
	
		protected void OnGUI()
		{
			GUILayout.Label("Current Session:");
			GUILayout.Label(SocialWrapper.IsLoggedIn ? SocialWrapper.CurrentUser.ToString() : "<<Not logged in>>");
		
			GUILayout.Label(string.Empty);
			GUILayout.Label("Facebook Session:");
			GUILayout.Label(string.IsNullOrEmpty(FB.AccessToken) ? "<<Not logged in>>" : FB.AccessToken);
		
			if (GUILayout.Button("Init", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
			{
				SocialWrapper.Initialize(null);
			}
		
			if (GUILayout.Button("Login", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
			{
				SocialWrapper.Login(null);
			}
		
			if (GUILayout.Button("Logout", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
			{
				SocialWrapper.Logout();
			}
		}
	}
}
