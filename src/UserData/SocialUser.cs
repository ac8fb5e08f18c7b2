using System;
using UnityEngine;

namespace UserData {
	public class SocialUser {

		public string id = string.Empty;
		public string name = string.Empty;

		[SerializeField]
		[JSON.JsonName("picture")]
		private string _pictureUrl = string.Empty;

		[JSON.JsonName("social_platform")]
		public SocialPlatformId socialPlatform = SocialPlatformId.email;

		[JSON.JsonName("social_id")]
		public string socialId = string.Empty;
		
		public const string DEFAULT_PICTURE_URL = ""; // Place filename in Assets/Resources/ folder

		static Texture2D _defaultIcon;
		public static Texture2D defaultIcon {
			get {
				if (_defaultIcon == null) {
					_defaultIcon = LoadDefaultIcon();
				}

				return _defaultIcon;
			}
		}

		Texture2D _picture;

		/// <summary>
		/// Setting a different URL starts a new download into the user's picture texture once it
		/// exists; until then the first read of the picture downloads it.
		/// </summary>
		public string pictureUrl {
			get { return _pictureUrl; }
			set {
				if (_pictureUrl != value) {
					_pictureUrl = value;

					if (_picture != null) {
						DownloadPicture(value);
					}
				}
			}
		}

		/// <summary>
		/// The first read makes a private copy of the default icon and downloads into it, so the
		/// texture returned is stable while loading.
		/// </summary>
		public Texture2D picture {
			get {
				if (_picture == null) {
					_picture = CreateUniqueIcon();
					DownloadPicture(pictureUrl);
			
					ObjectDestroyer.Create();
				}

				// While public user content is disabled, the shared default icon is returned, but
				// the download still runs.
				return PublicUserContentHandler.DisablePublicUserContent ? defaultIcon : _picture;
			}

			private set {
				_picture = value;
				ObjectDestroyer.Create();
			}
		}

		/// <summary>
		/// The finalizer hands the texture to ObjectDestroyer.
		/// </summary>
		~SocialUser(){
			ObjectDestroyer.DestroyObj(_picture);
		}

		public bool HasSession() {
			return FB.IsLoggedIn;
		}

		/// <summary>
		/// Falls back to a 1x1 clear texture when no resource exists, so callers always get a
		/// texture.
		/// </summary>
		static Texture2D LoadDefaultIcon() {
			// First try to load it from the Resources folder
			_defaultIcon = Resources.Load("default_usericon") as Texture2D;

			if (_defaultIcon == null) {
				Debug.LogWarning(string.Format("[User] No default picture found at '{0}'. Using clear texture instead.", "default_usericon"));

				_defaultIcon = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				_defaultIcon.name = "[User] dummy icon";
				_defaultIcon.SetPixel(0, 0, Color.clear);
				_defaultIcon.Apply();
			}

			UnityEngine.Object.DontDestroyOnLoad(_defaultIcon);

			return _defaultIcon;
		}

		static Texture2D CreateUniqueIcon() {
			var texture = new Texture2D(defaultIcon.width, defaultIcon.height, TextureFormat.ARGB32, false);
			texture.name = "[User icon]";
			texture.SetPixels(defaultIcon.GetPixels());
			texture.Apply();

			UnityEngine.Object.DontDestroyOnLoad(texture);

			return texture;
		}

		static readonly string[] imageExtensions = new[] { ".png", ".jpg", ".jpeg" };
		/// <summary>
		/// Matches the extension anywhere in the URL, not only at its end, so a URL like
		/// ".../a.png?size=large" passes.
		/// </summary>
		public static bool IsSupportedImage(string url) {
			if (string.IsNullOrEmpty(url)) {
				return false;
			}

			for (int i = 0; i < imageExtensions.Length; i++) {
				if (url.Contains(imageExtensions[i])) {
					return true;
				}
			}

			return false;
		}

		void DownloadPicture(string url) {
			
				Coroutines.Run(Download(url));
		}

		/// <summary>
		/// Unsupported URLs and failed downloads both reset the picture to the default icon's
		/// pixels. It goes into the user's own texture, never the shared default icon shown while
		/// public user content is disabled.
		/// </summary>
		System.Collections.IEnumerator Download(string url) {
			if (IsSupportedImage(url)) {
				var download = new WWW(url);
				yield return download;
			
				if (string.IsNullOrEmpty(download.error)) {
					download.LoadImageIntoTexture(_picture);
					yield break;
				}

				Debug.LogError(string.Format("[SocialUser] Error downloading picture for user '{0}' ({1}).", name, url));
			}
		
			_picture.SetPixels32(defaultIcon.GetPixels32());
			_picture.Apply();
		}

		public override string ToString ()
		{
			return string.Format ("[SocialUser: id={0}, name={1}, social_platform={2}, social_id={3}, picture_url={4}]", id, name, socialPlatform, socialId, pictureUrl);
		}
	}
}
