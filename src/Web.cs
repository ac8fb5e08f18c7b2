using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The game's calls to its server, and the signature that marks data as the game's own.
/// </summary>
public static class Web {

	/// A digest of the text: a SHA-1 hash in lower-case hex.
	public static string CalcSignature(string text) {
		using (var sha = SHA1.Create()) {
			var sb = new StringBuilder();
			foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""))) {
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
